namespace LorvaTor.EltaVio
{
	/// <summary>
	/// Formats of Player.GetClockString.
	/// </summary>
	public enum EClockStringType
	{
		HourMinSec,
		WeekDayHourSecTwoHighest
	}
}
