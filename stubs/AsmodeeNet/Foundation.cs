// Stands in for the account SDK's application object: the sign-in gate, the network settings and analytics.
using System;
using System.Collections.Generic;
using AsmodeeNet.OAuth2;

namespace AsmodeeNet.Foundation
{
	public class CoreApplication
	{
		private static CoreApplication s_Instance;
		private static readonly List<Action> s_Replies = new List<Action>();

		public static CoreApplication Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new CoreApplication();
				}
				return s_Instance;
			}
		}

		public OAuthGate OAuthGate { get; private set; } = new OAuthGate();
		public NetworkParameters NetworkParameters { get; private set; } = new NetworkParameters();
		public AnalyticsManager AnalyticsManager { get; private set; } = new AnalyticsManager();

		/// <summary>A new boot of the engine starts a new application, with no reply left over.</summary>
		static CoreApplication()
		{
			UnityEngine.StandIn.Engine.FrameTick += RunReplies;
			UnityEngine.StandIn.Engine.Resetting += () =>
			{
				s_Instance = null;
				s_Replies.Clear();
			};
		}

		/// <summary>
		/// Runs, once per frame, the replies posted before: they come a frame after the request,
		/// as from a server, never inside the call that asked.
		/// </summary>
		private static void RunReplies(float aDeltaTime)
		{
			Action[] lReplies = s_Replies.ToArray();
			s_Replies.Clear();
			foreach (Action lReply in lReplies)
			{
				try
				{
					lReply();
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogError(e);
				}
			}
		}

		internal static void Post(Action aReply)
		{
			s_Replies.Add(aReply);
		}
	}

	/// <summary>Server addresses and client ids; nothing is reached over the network here.</summary>
	public class NetworkParameters
	{
	}

	/// <summary>Analytics go nowhere.</summary>
	public class AnalyticsManager
	{
		public void SetCurrentScreen(string aScreen, string aSource, Dictionary<string, object> aProperties)
		{
		}
	}
}
