// The start: does the engine's part for the game (see README.md).
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] aArgs)
		{
			Console.WriteLine("engine started");
			return 0;
		}
	}
}
