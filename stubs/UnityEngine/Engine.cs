// Stands in for the game engine's player loop: the host-facing frame loop, input, scenes and object lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine.StandIn
{
	public static class Engine
	{
		private const string DontDestroyOnLoadScene = "DontDestroyOnLoad";

		// Settings the host may change.
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "persistent");
		// Camera.main when set and running; otherwise the first running camera.
		public static Camera MainCamera;
		public static Action<string, string> LogSink = (aLevel, aMessage) => Console.Error.WriteLine("[" + aLevel + "] " + aMessage);
		// Called once a frame after Update and coroutines, before end-of-frame coroutines, with the scaled delta.
		public static event Action<float> FrameTick;

		internal static readonly List<Component> s_Components = new List<Component>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> s_PendingDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		private static readonly List<KeyValuePair<AsyncOperation, Action>> s_SceneOps = new List<KeyValuePair<AsyncOperation, Action>>();
		private static readonly List<GameObject> s_Deferred = new List<GameObject>();
		private static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static string s_ActiveScene = "", s_BuildingScene;
		private static int s_Defer;
		private static bool s_EndOfFrame;

		#region Host API

		// Runs one frame: time, scene loads, Start, Update, coroutines, FrameTick, end-of-frame coroutines, destroys.
		public static void Tick(float aDeltaTime)
		{
			// Time.deltaTime is the host's delta times timeScale with no clamp, unlike the engine,
			// which caps it at Time.maximumDeltaTime. realtimeSinceStartup here follows the host's
			// deltas rather than a wall clock.
			Time.frameCount++;
			Time.unscaledDeltaTime = aDeltaTime;
			Time.unscaledTime += aDeltaTime;
			Time.realtimeSinceStartup = Time.unscaledTime;
			Time.deltaTime = aDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			KeyValuePair<AsyncOperation, Action>[] lOps = s_SceneOps.ToArray();
			s_SceneOps.Clear();
			foreach (KeyValuePair<AsyncOperation, Action> lOp in lOps)
			{
				lOp.Value();
				lOp.Key.isDone = true;
			}
			foreach (Component lComponent in s_Components.ToArray())
			{
				if (lComponent is MonoBehaviour && lComponent.m_OnEnabled && !lComponent.m_Started)
				{
					lComponent.m_Started = true;
					Send(lComponent, "Start");
				}
			}
			foreach (Component lComponent in s_Components.ToArray())
			{
				if (lComponent is MonoBehaviour && lComponent.m_OnEnabled && lComponent.m_Started) Send(lComponent, "Update");
			}
			RunCoroutines(false);
			try { FrameTick?.Invoke(Time.deltaTime); }
			catch (Exception lException) { LogException(lException); }
			RunCoroutines(true);
			// Every destroy, including those with no delay, happens here once Time.time reaches
			// its due time, after the end-of-frame coroutines. The engine carries out a zero-delay
			// destroy after the current Update loop, ahead of end-of-frame coroutines.
			foreach (KeyValuePair<Object, float> lPending in s_PendingDestroys.ToArray())
			{
				if (lPending.Value > Time.time) continue;
				s_PendingDestroys.Remove(lPending);
				DestroyNow(lPending.Key);
			}
			Input.EndFrame();
		}

		// One call per finger per frame: a new finger begins, a held one moves or stays, a released one ends.
		public static void SetTouch(int aFingerId, Vector2 aPosition, bool aDown)
		{
			int lIndex = Input.s_Touches.FindIndex(aTouch => aTouch.fingerId == aFingerId);
			if (lIndex < 0)
			{
				if (aDown) Input.s_Touches.Add(new Touch { fingerId = aFingerId, position = aPosition, phase = TouchPhase.Began });
				return;
			}
			Touch lTouch = Input.s_Touches[lIndex];
			lTouch.deltaPosition = aPosition - lTouch.position;
			lTouch.position = aPosition;
			lTouch.phase = !aDown ? TouchPhase.Ended : lTouch.deltaPosition.x != 0f || lTouch.deltaPosition.y != 0f ? TouchPhase.Moved : TouchPhase.Stationary;
			Input.s_Touches[lIndex] = lTouch;
		}

		public static void SetKey(KeyCode aKey, bool aPressed)
		{
			if (aPressed) Input.s_Keys.Add(aKey);
			else Input.s_Keys.Remove(aKey);
		}

		// Sends a message such as OnApplicationPause(bool) or OnApplicationFocus(bool) to every running MonoBehaviour.
		public static void Broadcast(string aMessage, object aArgument = null)
		{
			foreach (Component lComponent in s_Components.ToArray())
			{
				if (lComponent is MonoBehaviour && lComponent.m_OnEnabled) Send(lComponent, aMessage, aArgument);
			}
		}

		// A builder creates the scene's objects; they awake together once it returns.
		public static void RegisterScene(string aName, Action aBuilder) { s_Scenes[aName] = aBuilder; }

		// Loads a registered scene now (the game's own loads happen at the start of the next Tick).
		public static void LoadScene(string aName, bool aAdditive = false)
		{
			Action lBuilder;
			if (!s_Scenes.TryGetValue(aName, out lBuilder))
			{
				LogSink("Error", "Scene '" + aName + "' is not registered");
				return;
			}
			if (!aAdditive)
			{
				foreach (GameObject lRoot in Roots(null)) DestroyNow(lRoot);
				s_ActiveScene = aName;
			}
			s_BuildingScene = aName;
			s_Defer++;
			try { lBuilder(); }
			catch (Exception lException) { LogException(lException); }
			finally
			{
				s_Defer--;
				s_BuildingScene = null;
			}
			FlushDeferred();
		}

		// A prefab: an object tree kept out of the running world until Instantiate copies it
		// (parent children under it before adding their components).
		public static GameObject CreatePrefab(string aName) => new GameObject(aName) { m_Asset = true };

		// Raised by Reset, for the stand-ins that keep running state of their own (tweens).
		public static event Action Resetting;

		// An empty world, as at process start: every object (prefabs and DontDestroyOnLoad ones too) reads as
		// destroyed, with no messages sent; coroutines, scenes, pending loads, time, input and tweens are cleared.
		public static void Reset()
		{
			foreach (Component lComponent in s_Components) lComponent.m_Destroyed = lComponent.m_GameObject.m_Destroyed = true;
			s_Components.Clear();
			s_Coroutines.Clear();
			s_PendingDestroys.Clear();
			s_Scenes.Clear();
			s_SceneOps.Clear();
			s_Deferred.Clear();
			s_ActiveScene = "";
			s_BuildingScene = null;
			s_Defer = 0;
			MainCamera = null;
			Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Input.s_Touches.Clear();
			Input.s_Keys.Clear();
			Input.s_PreviousKeys.Clear();
			Resetting?.Invoke();
		}

		#endregion

		#region Lifecycle

		internal static void Log(string aLevel, object aMessage) { LogSink(aLevel, aMessage == null ? "Null" : aMessage.ToString()); }
		internal static void LogException(Exception aException) { Log("Exception", aException); }

		internal static void Register(GameObject aObject)
		{
			aObject.m_Scene = s_BuildingScene ?? s_ActiveScene;
			if (s_Defer > 0) s_Deferred.Add(aObject);
		}

		internal static Component CreateComponent(Type aType, GameObject aObject)
		{
			Component lComponent = (Component)Activator.CreateInstance(aType, true);
			lComponent.m_GameObject = aObject;
			aObject.m_Components.Add(lComponent);
			s_Components.Add(lComponent);
			return lComponent;
		}

		private static void FlushDeferred()
		{
			if (s_Defer > 0) return;
			GameObject[] lObjects = s_Deferred.ToArray();
			s_Deferred.Clear();
			foreach (GameObject lObject in lObjects) Refresh(lObject);
		}

		internal static void Refresh(GameObject aObject)
		{
			foreach (Component lComponent in aObject.m_Components.ToArray()) Refresh(lComponent);
			foreach (Transform lChild in aObject.transform) Refresh(lChild.gameObject);
		}

		// Brings a component to its due state: Awake when first active, then OnEnable/OnDisable.
		internal static void Refresh(Component aComponent)
		{
			if (aComponent.m_Destroyed || s_Defer > 0 || aComponent.m_GameObject.IsAsset) return;
			if (!aComponent.m_GameObject.activeInHierarchy)
			{
				if (aComponent.m_OnEnabled)
				{
					aComponent.m_OnEnabled = false;
					Send(aComponent, "OnDisable");
				}
				StopCoroutines(aComponent);
				return;
			}
			if (!aComponent.m_Awoken)
			{
				aComponent.m_Awoken = true;
				FillPlaceholders(aComponent);
				Send(aComponent, "Awake");
				if (aComponent.m_Destroyed || !aComponent.m_GameObject.activeInHierarchy) return;
			}
			Behaviour lBehaviour = aComponent as Behaviour;
			bool lWanted = (object)lBehaviour == null || lBehaviour.m_Enabled;
			if (lWanted == aComponent.m_OnEnabled) return;
			aComponent.m_OnEnabled = lWanted;
			Send(aComponent, lWanted ? "OnEnable" : "OnDisable");
		}

		// Calls a message method by name, walking base classes, whatever its visibility.
		internal static void Send(Object aTarget, string aMessage, object aArgument = null)
		{
			Dictionary<string, MethodInfo> lMethods;
			if (!s_Messages.TryGetValue(aTarget.GetType(), out lMethods)) s_Messages[aTarget.GetType()] = lMethods = new Dictionary<string, MethodInfo>();
			int lCount = aArgument == null ? 0 : 1;
			MethodInfo lMethod;
			if (!lMethods.TryGetValue(aMessage + lCount, out lMethod))
			{
				for (Type lType = aTarget.GetType(); lType != null && lMethod == null; lType = lType.BaseType)
				{
					foreach (MethodInfo lCandidate in lType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (lCandidate.Name == aMessage && lCandidate.GetParameters().Length == lCount && !lCandidate.IsGenericMethodDefinition) lMethod = lCandidate;
					}
				}
				lMethods[aMessage + lCount] = lMethod;
			}
			if (lMethod == null) return;
			try { lMethod.Invoke(aTarget, lCount == 0 ? null : new[] { aArgument }); }
			catch (TargetInvocationException lException) { LogException(lException.InnerException); }
		}

		internal static void Destroy(Object aObject, float aDelay)
		{
			// Destroying a Transform is silently ignored in this stub, while the engine logs an
			// error for it.
			if ((object)aObject == null || aObject.m_Destroyed || aObject is Transform) return;
			s_PendingDestroys.Add(new KeyValuePair<Object, float>(aObject, Time.time + aDelay));
		}

		// OnDisable/OnDestroy for the whole tree first, then everything reads as null.
		private static void DestroyNow(Object aObject)
		{
			if (aObject.m_Destroyed) return;
			GameObject lObject = aObject as GameObject;
			Component lComponent = aObject as Component;
			if ((object)lObject == null && (object)lComponent == null)
			{
				Send(aObject, "OnDestroy");
				aObject.m_Destroyed = true;
				return;
			}
			List<Component> lDying = new List<Component>();
			if ((object)lObject == null) lDying.Add(lComponent);
			else lDying.AddRange(lObject.GetComponentsInChildren<Component>(true));
			foreach (Component lDead in lDying)
			{
				if (lDead.m_OnEnabled)
				{
					lDead.m_OnEnabled = false;
					Send(lDead, "OnDisable");
				}
				StopCoroutines(lDead);
				if (lDead.m_Awoken) Send(lDead, "OnDestroy");
			}
			foreach (Component lDead in lDying)
			{
				lDead.m_Destroyed = true;
				lDead.m_GameObject.m_Destroyed |= (object)lObject != null;
				s_Components.Remove(lDead);
				if ((object)lObject == null) lDead.m_GameObject.m_Components.Remove(lDead);
			}
			if ((object)lObject != null && (object)lObject.transform.m_Parent != null) lObject.transform.m_Parent.m_Children.Remove(lObject.transform);
		}

		private static List<GameObject> Roots(string aScene)
		{
			List<GameObject> lRoots = new List<GameObject>();
			foreach (Component lComponent in s_Components)
			{
				GameObject lObject = lComponent.m_GameObject;
				if (lComponent is Transform && (object)((Transform)lComponent).m_Parent == null && !lObject.m_Asset
					&& (aScene == null ? lObject.m_Scene != DontDestroyOnLoadScene : lObject.m_Scene == aScene)) lRoots.Add(lObject);
			}
			return lRoots;
		}

		internal static void DontDestroyOnLoad(Object aTarget)
		{
			GameObject lObject = aTarget is Component ? ((Component)aTarget).gameObject : aTarget as GameObject;
			if ((object)lObject != null) lObject.m_Scene = DontDestroyOnLoadScene;
		}

		internal static Object FindObjectOfType(Type aType)
		{
			foreach (Component lComponent in s_Components)
			{
				if (aType.IsInstanceOfType(lComponent) && !lComponent.m_GameObject.IsAsset && lComponent.m_GameObject.activeInHierarchy) return lComponent;
			}
			return null;
		}

		// Components that are awake, active and enabled (colliders, cameras, event systems...).
		internal static IEnumerable<T> Running<T>() where T : Component
		{
			foreach (Component lComponent in s_Components.ToArray())
			{
				if (lComponent is T && lComponent.m_OnEnabled) yield return (T)lComponent;
			}
		}

		#endregion

		#region Scenes

		internal static AsyncOperation QueueSceneOp(string aName, bool aAdditive, bool aUnload)
		{
			AsyncOperation lOperation = new AsyncOperation();
			s_SceneOps.Add(new KeyValuePair<AsyncOperation, Action>(lOperation, () =>
			{
				if (!aUnload) LoadScene(aName, aAdditive);
				else foreach (GameObject lRoot in Roots(aName)) DestroyNow(lRoot);
			}));
			return lOperation;
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour aOwner, IEnumerator aRoutine)
		{
			if (aRoutine == null || aOwner.m_Destroyed || !aOwner.m_GameObject.activeInHierarchy)
			{
				LogSink("Error", "Coroutine couldn't be started on " + aOwner.name + " (null routine or inactive object)");
				return null;
			}
			Coroutine lCoroutine = new Coroutine { m_Owner = aOwner, m_Routine = aRoutine };
			lCoroutine.m_Stack.Push(aRoutine);
			s_Coroutines.Add(lCoroutine);
			Step(lCoroutine);
			return lCoroutine;
		}

		internal static void StopCoroutine(MonoBehaviour aOwner, IEnumerator aRoutine)
		{
			foreach (Coroutine lCoroutine in s_Coroutines)
			{
				if (ReferenceEquals(lCoroutine.m_Owner, aOwner) && lCoroutine.m_Routine == aRoutine) lCoroutine.m_Done = true;
			}
		}

		internal static void StopCoroutines(Component aOwner)
		{
			foreach (Coroutine lCoroutine in s_Coroutines)
			{
				if (ReferenceEquals(lCoroutine.m_Owner, aOwner)) lCoroutine.m_Done = true;
			}
		}

		// Runs until the next yield; a yielded IEnumerator (also WaitUntil/WaitForSecondsRealtime) runs nested.
		private static void Step(Coroutine aCoroutine)
		{
			while (!aCoroutine.m_Done)
			{
				IEnumerator lTop = aCoroutine.m_Stack.Peek();
				bool lMoved;
				try { lMoved = lTop.MoveNext(); }
				catch (Exception lException)
				{
					LogException(lException);
					aCoroutine.m_Done = true;
					return;
				}
				if (!lMoved)
				{
					aCoroutine.m_Stack.Pop();
					aCoroutine.m_Done |= aCoroutine.m_Stack.Count == 0;
					continue;
				}
				object lYield = lTop.Current;
				if (lYield is IEnumerator)
				{
					aCoroutine.m_Stack.Push((IEnumerator)lYield);
					continue;
				}
				aCoroutine.m_Wait = lYield;
				aCoroutine.m_Frame = Time.frameCount;
				aCoroutine.m_AtEndOfFrame = s_EndOfFrame;
				aCoroutine.m_ResumeTime = lYield is WaitForSeconds ? Time.time + ((WaitForSeconds)lYield).m_Seconds : 0f;
				return;
			}
		}

		private static bool IsReady(Coroutine aCoroutine, bool aEndOfFrame)
		{
			object lWait = aCoroutine.m_Wait;
			if (lWait is WaitForEndOfFrame) return aEndOfFrame && (aCoroutine.m_Frame < Time.frameCount || !aCoroutine.m_AtEndOfFrame);
			if (aEndOfFrame || aCoroutine.m_Frame >= Time.frameCount) return false;
			if (lWait is WaitForSeconds) return Time.time >= aCoroutine.m_ResumeTime;
			if (lWait is AsyncOperation) return ((AsyncOperation)lWait).isDone;
			if (lWait is Coroutine) return ((Coroutine)lWait).m_Done;
			return true;
		}

		private static void RunCoroutines(bool aEndOfFrame)
		{
			s_EndOfFrame = aEndOfFrame;
			foreach (Coroutine lCoroutine in s_Coroutines.ToArray())
			{
				if (!lCoroutine.m_Done && IsReady(lCoroutine, aEndOfFrame)) Step(lCoroutine);
			}
			s_Coroutines.RemoveAll(aCoroutine => aCoroutine.m_Done);
			s_EndOfFrame = false;
		}

		#endregion

		#region Instantiate and placeholders

		private sealed class ReferenceComparer : IEqualityComparer<object>
		{
			public new bool Equals(object aLeft, object aRight) => ReferenceEquals(aLeft, aRight);
			public int GetHashCode(object aObject) => RuntimeHelpers.GetHashCode(aObject);
		}

		// Copies the object tree with the serialized fields; references into the copied tree are remapped.
		internal static Object Clone(Object aOriginal)
		{
			GameObject lSource = aOriginal is Component ? ((Component)aOriginal).gameObject : aOriginal as GameObject;
			if ((object)lSource == null)
			{
				// An object without a GameObject, such as an asset, is copied member by member, so
				// reference fields such as lists stay shared with the original. The engine copies
				// its serialized data into new instances instead.
				Object lCopy = aOriginal.ShallowCopy();
				lCopy.name = aOriginal.name + "(Clone)";
				return lCopy;
			}
			Dictionary<object, object> lMap = new Dictionary<object, object>(new ReferenceComparer());
			GameObject lRoot = CloneTree(lSource, null, lMap);
			lRoot.name = lSource.name + "(Clone)";
			foreach (KeyValuePair<object, object> lPair in new List<KeyValuePair<object, object>>(lMap))
			{
				if (lPair.Key is Component) CopyFields(lPair.Key, lPair.Value, lMap);
			}
			// Every field of the copy is set before any of its Awakes, as the engine deserializes the whole tree first.
			foreach (object lCopy in new List<object>(lMap.Values)) if (lCopy is Component) FillPlaceholders((Component)lCopy);
			Refresh(lRoot);
			return (Object)lMap[aOriginal];
		}

		private static GameObject CloneTree(GameObject aSource, Transform aParent, Dictionary<object, object> aMap)
		{
			GameObject lObject = new GameObject(aSource.name) { m_Active = aSource.m_Active, layer = aSource.layer };
			aMap[aSource] = lObject;
			aMap[aSource.transform] = lObject.transform;
			if ((object)aParent != null)
			{
				lObject.transform.m_Parent = aParent;
				aParent.m_Children.Add(lObject.transform);
			}
			foreach (Component lComponent in aSource.m_Components)
			{
				if (lComponent is Transform) continue;
				Component lCopy = CreateComponent(lComponent.GetType(), lObject);
				if (lComponent is Behaviour) ((Behaviour)lCopy).m_Enabled = ((Behaviour)lComponent).m_Enabled;
				aMap[lComponent] = lCopy;
			}
			foreach (Transform lChild in aSource.transform.m_Children) CloneTree(lChild.gameObject, lObject.transform, aMap);
			return lObject;
		}

		private static void CopyFields(object aSource, object aTarget, Dictionary<object, object> aMap)
		{
			foreach (FieldInfo lField in SerializedFields(aSource.GetType())) lField.SetValue(aTarget, CloneValue(lField.GetValue(aSource), aMap));
		}

		private static object CloneValue(object aValue, Dictionary<object, object> aMap)
		{
			object lDone;
			if (aValue == null) return null;
			if (aValue is Object) return aMap.TryGetValue(aValue, out lDone) ? lDone : aValue;
			Type lType = aValue.GetType();
			if (lType.IsValueType || aValue is string || aValue is Delegate || aValue is Type) return aValue;
			if (aMap.TryGetValue(aValue, out lDone)) return lDone;
			if (aValue is Array)
			{
				Array lSource = (Array)aValue;
				Array lArray = Array.CreateInstance(lType.GetElementType(), lSource.Length);
				aMap[aValue] = lArray;
				for (int i = 0; i < lSource.Length; i++) lArray.SetValue(CloneValue(lSource.GetValue(i), aMap), i);
				return lArray;
			}
			object lCopy;
			try { lCopy = Activator.CreateInstance(lType, true); }
			catch (MissingMethodException) { lCopy = FormatterServices.GetUninitializedObject(lType); }
			aMap[aValue] = lCopy;
			if (aValue is IDictionary)
			{
				foreach (DictionaryEntry lEntry in (IDictionary)aValue) ((IDictionary)lCopy)[CloneValue(lEntry.Key, aMap)] = CloneValue(lEntry.Value, aMap);
			}
			else if (aValue is IList)
			{
				foreach (object lItem in (IList)aValue) ((IList)lCopy).Add(CloneValue(lItem, aMap));
			}
			else CopyFields(aValue, lCopy, aMap);
			return lCopy;
		}

		// Game types: public or [SerializeField] fields of serializable types; engine stand-in types: all their
		// fields. Never static, readonly or [NonSerialized] ones.
		private static List<FieldInfo> SerializedFields(Type aType)
		{
			List<FieldInfo> lFields;
			if (s_Fields.TryGetValue(aType, out lFields)) return lFields;
			lFields = new List<FieldInfo>();
			for (Type lType = aType; lType != null && lType != typeof(MonoBehaviour) && lType != typeof(Behaviour) && lType != typeof(Component)
				&& lType != typeof(ScriptableObject) && lType != typeof(Object) && lType != typeof(object); lType = lType.BaseType)
			{
				bool lEngine = lType.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo lField in lType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (lField.IsInitOnly || lField.IsNotSerialized) continue;
					if (lEngine || (lField.IsPublic || lField.IsDefined(typeof(SerializeField), true)) && IsSerializable(lField.FieldType)) lFields.Add(lField);
				}
			}
			s_Fields[aType] = lFields;
			return lFields;
		}

		private static bool IsSerializable(Type aType)
		{
			if (aType.IsArray) return IsSerializable(aType.GetElementType());
			if (aType.IsGenericType && aType.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(aType.GetGenericArguments()[0]);
			return aType.IsValueType || aType == typeof(string) || typeof(Object).IsAssignableFrom(aType)
				|| aType.IsSerializable && !aType.IsInterface && !typeof(Delegate).IsAssignableFrom(aType) && !typeof(IDictionary).IsAssignableFrom(aType) && aType != typeof(object);
		}

		// Before Awake, a game component's still-null serialized fields get blank values: engine and game components on a new
		// child object (a field named ...Prefab: a prefab), empty assets, lists and plain objects, "" for strings.
		private static void FillPlaceholders(Component aComponent)
		{
			if (aComponent.GetType().Assembly == typeof(Object).Assembly) return;
			foreach (FieldInfo lField in SerializedFields(aComponent.GetType()))
			{
				if (lField.GetValue(aComponent) != null) continue;
				object lBlank = null;
				try { lBlank = Placeholder(lField, aComponent); }
				catch (Exception lException) { LogException(lException); }
				if (lBlank != null) lField.SetValue(aComponent, lBlank);
			}
		}

		private static object Placeholder(FieldInfo aField, Component aOwner)
		{
			Type lType = aField.FieldType;
			if (lType == typeof(string)) return "";
			if (lType.IsArray) return Array.CreateInstance(lType.GetElementType(), 0);
			if (lType.IsAbstract || lType.ContainsGenericParameters) return null;
			bool lPrefab = aField.Name.Contains("Prefab");
			// In the engine, an unassigned GameObject, Component or ScriptableObject field stays
			// null. This stub fills it instead: with a new child object (given a UI.Button when a
			// GameObject field's name ends in Button), with a component on such a child, with a
			// component on a fresh prefab (for a field of the owner's own type or a name
			// containing Prefab), or with a new ScriptableObject.
			if (lType == typeof(GameObject) || typeof(Component).IsAssignableFrom(lType) && (lType.Assembly == typeof(Object).Assembly || !lPrefab && !lType.IsInstanceOfType(aOwner)))
			{
				GameObject lChild = new GameObject(aField.Name);
				lChild.transform.SetParent(aOwner.transform, false);
				if (lType == typeof(GameObject) && aField.Name.EndsWith("Button")) lChild.AddComponent<UI.Button>();
				if (lType == typeof(GameObject)) return lChild;
				return typeof(Transform).IsAssignableFrom(lType) ? lChild.transform : lChild.AddComponent(lType);
			}
			if (typeof(Component).IsAssignableFrom(lType)) return CreateComponent(lType, CreatePrefab(aField.Name));
			if (typeof(ScriptableObject).IsAssignableFrom(lType)) return ScriptableObject.CreateInstance(lType);
			try { return Activator.CreateInstance(lType, true); }
			catch (MissingMethodException) { return null; }
		}

		#endregion
	}
}
