// Stands in for the game engine's runtime services: log, time, application, device, input, web request, coroutines, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Engine.Log("Log", message); }
		public static void LogWarning(object message) { Engine.Log("Warning", message); }
		public static void LogError(object message) { Engine.Log("Error", message); }
	}

	// Advanced by Engine.Tick; realtimeSinceStartup is the simulated unscaled time.
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(Engine.PersistentDataPath);
				return Engine.PersistentDataPath;
			}
		}

		/// <summary>
		/// Fixed at "1.0" and "local.headless" in this stub, while Unity reports the values set for
		/// the build.
		/// </summary>
		public static string version => "1.0";
		public static string identifier => "local.headless";
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; } = -1;
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	public static class Screen
	{
		public static float dpi => 0f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Gives the machine name here, while Unity gives an identifier for the device.
		/// </summary>
		public static string deviceUniqueIdentifier => Environment.MachineName;
	}

	// State set by the host through Engine.SetTouch/SetKey (no mouse, no axes); "down" and "up" last one frame.
	public static class Input
	{
		internal static readonly List<Touch> s_Touches = new List<Touch>();
		internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_PreviousKeys = new HashSet<KeyCode>();

		/// <summary>
		/// In this stub the mouse always sits at zero with no button pressed, while Unity reads the
		/// real mouse.
		/// </summary>
		public static Vector3 mousePosition => default(Vector3);
		public static bool mousePresent => true;
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount => s_Touches.Count;
		public static Touch[] touches => s_Touches.ToArray();
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key) && !s_PreviousKeys.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !s_Keys.Contains(key) && s_PreviousKeys.Contains(key);

		/// <summary>
		/// Every axis reads 0 here, while Unity returns the axis value from its input settings.
		/// </summary>
		public static float GetAxis(string axisName) => 0f;

		internal static void EndFrame()
		{
			s_PreviousKeys.Clear();
			s_PreviousKeys.UnionWith(s_Keys);
			s_Touches.RemoveAll(aTouch => aTouch.phase == TouchPhase.Ended || aTouch.phase == TouchPhase.Canceled);
			for (int i = 0; i < s_Touches.Count; i++) s_Touches[i] = new Touch { fingerId = s_Touches[i].fingerId, position = s_Touches[i].position, phase = TouchPhase.Stationary };
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { Tab = 9, Return = 13, Escape = 27, KeypadEnter = 271 }
	public enum TouchScreenKeyboardType { ASCIICapable = 1 }

	public class TouchScreenKeyboard
	{
		/// <summary>
		/// Ignores both arguments and shows no keyboard, while Unity opens the on-screen keyboard
		/// with the given text.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) => new TouchScreenKeyboard();
	}

	// Does the request for real and at once, so that its answer is there on the frame that asked, however fast the
	// frames run (a request to this machine answers or is refused at once).
	public class WWW : IDisposable
	{
		public WWW(string url)
		{
			try
			{
				WebRequest lRequest = WebRequest.Create(url);
				lRequest.Timeout = 5000;
				using (WebResponse lResponse = lRequest.GetResponse())
				using (StreamReader lReader = new StreamReader(lResponse.GetResponseStream())) text = lReader.ReadToEnd();
			}
			catch (Exception lException)
			{
				error = lException.Message;
			}
		}

		public bool isDone => true;
		public string error { get; private set; }
		public string text { get; private set; } = "";
		public void Dispose() {}
	}

	public class YieldInstruction {}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_Frame;
		internal bool m_AtEndOfFrame, m_Done;
		internal float m_ResumeTime;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {}

	// Done once the scene operation ran at the start of the next frame.
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() {}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;

		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }

		public override bool keepWaiting => !m_Predicate();
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float m_End;

		public WaitForSecondsRealtime(float time) { m_End = Time.realtimeSinceStartup + time; }

		public override bool keepWaiting => Time.realtimeSinceStartup < m_End;
	}

	public sealed class SerializeField : Attribute {}
	public sealed class HideInInspector : Attribute {}
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) {} }
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) {} }
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height) {} }
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) {} }
}
