// The start: does the engine's part for the game (data, scenes, frames) and reads a user's commands (see README.md).
using System;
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
			string lData = DataFolder();
			Boot(lData, aArgs.Length > 0 ? aArgs[0] : Path.GetFullPath(Path.Combine(lData, "..", "..", "save")));
			Out.WriteLine("engine started");
			string lLine;
			while ((lLine = Console.ReadLine()) != null && Run(lLine))
			{
			}
			return 0;
		}

		/// <summary>The game's data files: 002_LorvaTor/data in the first folder above this program that holds it.</summary>
		public static string DataFolder()
		{
			string lRoot = AppDomain.CurrentDomain.BaseDirectory;
			while (lRoot != null && !Directory.Exists(Path.Combine(lRoot, "002_LorvaTor")))
			{
				lRoot = Path.GetDirectoryName(lRoot.TrimEnd('/'));
			}
			return Path.Combine(lRoot, "002_LorvaTor", "data");
		}

		/// <summary>
		/// Loads the boot scene: the application manager object that starts the game's modules. Each boot starts from
		/// an empty world, as a new process would.
		/// </summary>
		public static void Boot(string aDataFolder, string aPersistentFolder)
		{
			Engine.Reset();
			ResetStatics(typeof(OnitamaApplicationManager).Assembly);
			Engine.PersistentDataPath = aPersistentFolder;
			Engine.LogSink = (aLevel, aMessage) =>
			{
				if (aLevel == "Exception" || aLevel == "Error")
				{
					Out.WriteLine(aLevel + ": " + aMessage);
				}
			};
			Assets = new Assets(aDataFolder);
			PingAnswer.VersionFile = Path.Combine(aDataFolder, "latest_version.txt");
			PingAnswer.Start(((GameObject)Assets.Load("NetworkChecker")).GetComponent<LorvaTor.EltaVio.NetworkChecker>().PingIpUrl,
				((GameObject)Assets.Load("VersionManager")).GetComponent<LorvaTor.VersionModule.VersionManager>().LatestVersionUrl);
			Gameplay.Register(Assets);
			Engine.RegisterScene("Boot", () =>
			{
				UnityEngine.Object.Instantiate((GameObject)Assets.Load("NetworkChecker"));
				UnityEngine.Object.Instantiate((GameObject)Assets.Load("VersionManager"));
				UnityEngine.Object.Instantiate((GameObject)Assets.Load("OnitamaApplicationManager"));
				UnityEngine.Object.Instantiate((GameObject)Assets.Load("TutorialManager"));
				new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			});
			Engine.LoadScene("Boot");
		}

		/// <summary>
		/// The game's static fields back to their first values: defaults, then the type's initializer again (also for
		/// the generic bases that the game's types close, such as its singletons).
		/// </summary>
		private static void ResetStatics(Assembly aAssembly)
		{
			IEnumerable<System.Type> lTypes = aAssembly.GetTypes().SelectMany(t => Bases(t)).Where(t => !t.ContainsGenericParameters && t.Assembly == aAssembly).Distinct();
			foreach (System.Type lType in lTypes)
			{
				foreach (FieldInfo lField in lType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!lField.IsLiteral && !lField.IsInitOnly)
					{
						lField.SetValue(null, lField.FieldType.IsValueType ? Activator.CreateInstance(lField.FieldType) : null);
					}
				}
				lType.TypeInitializer?.Invoke(null, null);
			}
		}

		private static IEnumerable<System.Type> Bases(System.Type aType)
		{
			for (System.Type lType = aType; lType != null; lType = lType.BaseType)
			{
				yield return lType;
			}
		}

		public static void Wait(float aSeconds)
		{
			for (int i = 0; i < Math.Max(1, (int)Math.Round(aSeconds / FRAME_TIME)); i++)
			{
				Engine.Tick(FRAME_TIME);
			}
		}

		/// <summary>A key held down for one frame, then released for one.</summary>
		private static void Press(KeyCode aKey)
		{
			Engine.SetKey(aKey, true);
			Engine.Tick(FRAME_TIME);
			Engine.SetKey(aKey, false);
			Engine.Tick(FRAME_TIME);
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
					case "back":
						// The device's back button, read by the game as the Escape key.
						Press(KeyCode.Escape);
						Out.WriteLine("pressed back");
						break;
					case "key":
						Press((KeyCode)Enum.Parse(typeof(KeyCode), lWords[1]));
						Out.WriteLine("pressed " + lWords[1]);
						break;
					case "screens":
						Out.WriteLine(string.Join(Environment.NewLine, ShownScreens().Select(s => s.ScreenEnumValue + " (" + s.GetType().Name + ")")));
						break;
					case "click":
						Click(lWords[1], lWords[2], lWords.Length > 3 ? lWords[3] : null);
						break;
					case "tap": Gameplay.Tap(int.Parse(lWords[1]), int.Parse(lWords[2])); break;
					case "board": Gameplay.PrintBoard(); break;
					case "show": Show.Screen(lWords[1]); break;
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

		/// <summary>
		/// The newest shown screen of that class, else any live object of that class; "Class#n": the n-th object of that
		/// class in the shown screens (1 for the first).
		/// </summary>
		public static Component Find(string aClass)
		{
			string[] lIndexed = aClass.Split('#');
			if (lIndexed.Length == 2)
			{
				return ShownScreens().SelectMany(s => s.GetComponentsInChildren<Component>()).Where(c => c.GetType().Name == lIndexed[0]).ElementAt(int.Parse(lIndexed[1]) - 1);
			}
			Component lFound = ShownScreens().LastOrDefault(s => s.GetType().Name == aClass);
			return lFound ?? (Component)UnityEngine.Object.FindObjectOfType(Assets.FindType(aClass));
		}

		private static void Click(string aClass, string aMethod, string aArgument)
		{
			Component lTarget = Find(aClass);
			MethodInfo lMethod = lTarget.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.Where(m => m.Name == aMethod && m.GetParameters().Count(p => !p.IsOptional) <= (aArgument == null ? 0 : 1) && m.GetParameters().Length >= (aArgument == null ? 0 : 1))
				.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			if (lMethod == null)
			{
				// A button wired by code: the field holding it names it.
				object lButton = lTarget.GetType().GetField(aMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(lTarget);
				GameObject lObject = lButton is Component lComponent ? lComponent.gameObject : (GameObject)lButton;
				lObject.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
				Out.WriteLine("clicked " + aClass + "." + aMethod);
				return;
			}
			// Parameters left out take their default values.
			object[] lArguments = lMethod.GetParameters().Select((p, i) => i == 0 && aArgument != null ? Convert(aArgument, p.ParameterType) : p.DefaultValue).ToArray();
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
