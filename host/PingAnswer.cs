// The device's network as the game's connectivity check sees it: its ping address (the PingIpUrl setting, on this machine) answers.
using System;
using System.Net;

namespace Host
{
	public static class PingAnswer
	{
		private static HttpListener s_Listener;

		/// <summary>
		/// False while the device's network is down (a test sets it): the ping address answers 503, which the game's
		/// connectivity check reads as no network.
		/// </summary>
		public static bool Up = true;

		/// <summary>
		/// Answers every request to aUrl's host and port with 204 from now on, once per process. While the port is taken
		/// (another start program answers there), that one answers, and the next boot tries again.
		/// </summary>
		public static void Start(string aUrl)
		{
			if (s_Listener != null)
			{
				return;
			}
			s_Listener = new HttpListener();
			s_Listener.Prefixes.Add(new Uri(aUrl).GetLeftPart(UriPartial.Authority) + "/");
			try
			{
				s_Listener.Start();
				s_Listener.BeginGetContext(Answer, null);
			}
			catch (Exception lException)
			{
				Console.Error.WriteLine("ping address not answered here: " + lException.Message);
				s_Listener = null;
			}
		}

		private static void Answer(IAsyncResult aResult)
		{
			HttpListenerContext lContext = s_Listener.EndGetContext(aResult);
			s_Listener.BeginGetContext(Answer, null);
			lContext.Response.StatusCode = Up ? 204 : 503;
			lContext.Response.Close();
		}
	}
}
