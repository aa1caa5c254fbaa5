using ProtoBuf;
using RentaBex.PlayReal.Plugin.Domain.GameState;

namespace RentaBex.PlayReal.Game.Domain.GameState.Events
{
	/// <summary>
	/// Base of the game's events. Written as one line, the class name followed by the values in
	/// parentheses, e.g. "PlayerChange(1,1)"; each event reads that line back in its string
	/// constructor.
	/// </summary>
	[ProtoContract]
	[ProtoInclude(10, typeof(GameInitialized))]
	[ProtoInclude(11, typeof(MovePawn))]
	[ProtoInclude(12, typeof(TemplateEvent))]
	[ProtoInclude(13, typeof(PlayerChange))]
	public class BaseEvent : IEvent
	{
		public BaseEvent()
		{
		}

		public BaseEvent(string aLine)
		{
		}

		public override string ToString()
		{
			return GetType().Name + "(" + string.Join(",", GetValues()) + ")";
		}

		/// <summary>
		/// Values written between the parentheses, in the order the string constructor reads them.
		/// </summary>
		protected virtual object[] GetValues()
		{
			return new object[0];
		}

		/// <summary>
		/// Splits the text between the parentheses into at most aCount values, so the last one
		/// may hold commas.
		/// </summary>
		protected static string[] ReadValues(string aLine, int aCount)
		{
			int lStart = aLine.IndexOf('(') + 1;
			return aLine.Substring(lStart, aLine.LastIndexOf(')') - lStart).Split(new char[] { ',' }, aCount);
		}
	}

	[ProtoContract]
	public class GameInitialized : BaseEvent
	{
		public GameInitialized()
		{
		}

		public GameInitialized(string aLine)
		{
		}
	}

	/// <summary>
	/// Template to copy for a new event.
	/// </summary>
	[ProtoContract]
	public class TemplateEvent : BaseEvent
	{
		public TemplateEvent()
		{
		}

		public TemplateEvent(string aLine)
		{
		}
	}
}
