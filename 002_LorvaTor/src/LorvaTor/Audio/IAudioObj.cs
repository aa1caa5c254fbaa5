namespace LorvaTor.Audio
{
	/// <summary>
	/// Handle on one playing sound, music or ambience, as returned by AudioInterface.
	/// </summary>
	public interface IAudioObj
	{
	}
}
