// The device's network as the game's connectivity check sees it: its ping address (the PingIpUrl setting, on this machine)
// answers. The same port stands in for the version server: LatestVersionUrl's path answers the published version.
using System;
using System.IO;
using System.Net;
using System.Text;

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
		/// The latest published version ("major.minor"), which a user may edit: the version address answers its text,
		/// and 404 without it. Set at each boot to latest_version.txt in the data folder.
		/// </summary>
		public static string VersionFile;
		private static string s_VersionPath;

		/// <summary>
		/// Answers every request to aUrl's host and port with 204 from now on, once per process, but the path of
		/// aVersionUrl (on the same host and port), which answers VersionFile. While the port is taken (another start
		/// program answers there), that one answers, and the next boot tries again.
		/// </summary>
		public static void Start(string aUrl, string aVersionUrl)
		{
			s_VersionPath = new Uri(aVersionUrl).AbsolutePath;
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
			if (Up && lContext.Request.Url.AbsolutePath == s_VersionPath)
			{
				bool lPublished = File.Exists(VersionFile);
				lContext.Response.StatusCode = lPublished ? 200 : 404;
				lContext.Response.Close(lPublished ? Encoding.UTF8.GetBytes(File.ReadAllText(VersionFile)) : new byte[0], false);
				return;
			}
			lContext.Response.StatusCode = Up ? 204 : 503;
			lContext.Response.Close();
		}
	}
}
