// The start: does the engine's part for the game (data, scenes, frames) and reads a user's commands (see README.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LorvaTor.ScreenModule;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
	public static class Program
	{
		public const float FRAME_TIME = 1f / 30f;

		public static Assets Assets { get; private set; }
		public static TextWriter Out = Console.Out;

		public static int Main(string[] aArgs)
		{
			string lRoot = AppDomain.CurrentDomain.BaseDirectory;
			while (lRoot != null && !Directory.Exists(Path.Combine(lRoot, "002_LorvaTor")))
			{
				lRoot = Path.GetDirectoryName(lRoot.TrimEnd('/'));
			}
			Boot(Path.Combine(lRoot, "002_LorvaTor", "data"), aArgs.Length > 0 ? aArgs[0] : Path.Combine(lRoot, "save"));
			Out.WriteLine("engine started");
			string lLine;
			while ((lLine = Console.ReadLine()) != null && Run(lLine))
			{
			}
			return 0;
		}

		/// <summary>Loads the boot scene: the application manager object that starts the game's modules.</summary>
		public static void Boot(string aDataFolder, string aPersistentFolder)
		{
			Engine.PersistentDataPath = aPersistentFolder;
			Engine.LogSink = (aLevel, aMessage) =>
			{
				if (aLevel == "Exception" || aLevel == "Error")
				{
					Out.WriteLine(aLevel + ": " + aMessage);
				}
			};
			Assets = new Assets(aDataFolder);
			Engine.RegisterScene("Boot", () =>
			{
				UnityEngine.Object.Instantiate((GameObject)Assets.Load("NetworkChecker"));
				UnityEngine.Object.Instantiate((GameObject)Assets.Load("OnitamaApplicationManager"));
			});
			Engine.LoadScene("Boot");
		}

		public static void Wait(float aSeconds)
		{
			for (int i = 0; i < Math.Max(1, (int)Math.Round(aSeconds / FRAME_TIME)); i++)
			{
				Engine.Tick(FRAME_TIME);
			}
		}

		/// <summary>Runs one command line; false on quit.</summary>
		public static bool Run(string aLine)
		{
			string[] lWords = aLine.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
			if (lWords.Length == 0)
			{
				return true;
			}
			try
			{
				switch (lWords[0])
				{
					case "quit":
						return false;
					case "wait":
						Wait(float.Parse(lWords[1], System.Globalization.CultureInfo.InvariantCulture));
						Out.WriteLine("waited " + lWords[1] + " s");
						break;
					case "screens":
						Out.WriteLine(string.Join(Environment.NewLine, ShownScreens().Select(s => s.ScreenEnumValue + " (" + s.GetType().Name + ")")));
						break;
					case "click":
						Click(lWords[1], lWords[2], lWords.Length > 3 ? lWords[3] : null);
						break;
					case "type":
						Type(lWords[1], lWords[2], lWords.Length > 3 ? lWords[3] : "");
						break;
					default:
						Out.WriteLine("unknown command: " + lWords[0]);
						break;
				}
			}
			catch (Exception lException)
			{
				Out.WriteLine("Exception: " + (lException is TargetInvocationException ? lException.InnerException : lException));
			}
			return true;
		}

		/// <summary>The screens shown, oldest first.</summary>
		public static List<BaseScreen> ShownScreens()
		{
			FieldInfo lField = typeof(ScreenManager).GetField("m_ShowedScreensOrder", BindingFlags.Instance | BindingFlags.NonPublic);
			return ((IEnumerable<BaseScreen>)lField.GetValue(ScreenManager.Instance)).Where(s => s != null).ToList();
		}

		/// <summary>The newest shown screen of that class, else any live object of that class.</summary>
		public static Component Find(string aClass)
		{
			Component lFound = ShownScreens().LastOrDefault(s => s.GetType().Name == aClass);
			return lFound ?? (Component)UnityEngine.Object.FindObjectOfType(Assets.FindType(aClass));
		}

		private static void Click(string aClass, string aMethod, string aArgument)
		{
			Component lTarget = Find(aClass);
			MethodInfo lMethod = lTarget.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.FirstOrDefault(m => m.Name == aMethod && m.GetParameters().Length == (aArgument == null ? 0 : 1));
			if (lMethod == null)
			{
				// A button wired by code: the field holding it names it.
				object lButton = lTarget.GetType().GetField(aMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(lTarget);
				GameObject lObject = lButton is Component lComponent ? lComponent.gameObject : (GameObject)lButton;
				lObject.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
				Out.WriteLine("clicked " + aClass + "." + aMethod);
				return;
			}
			object[] lArguments = aArgument == null ? new object[0] : new[] { Convert(aArgument, lMethod.GetParameters()[0].ParameterType) };
			lMethod.Invoke(lTarget, lArguments);
			Out.WriteLine("clicked " + aClass + "." + aMethod);
		}

		private static object Convert(string aText, System.Type aType)
		{
			return aType.IsEnum ? Enum.Parse(aType, aText) : System.Convert.ChangeType(aText, aType, System.Globalization.CultureInfo.InvariantCulture);
		}

		private static void Type(string aClass, string aField, string aText)
		{
			Component lTarget = Find(aClass);
			object lInput = lTarget.GetType().GetField(aField, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(lTarget);
			lInput.GetType().GetProperty("text").SetValue(lInput, aText);
			Out.WriteLine("typed into " + aClass + "." + aField);
		}
	}
}
