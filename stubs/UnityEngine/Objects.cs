// Stands in for the game engine's object model: objects, game objects, components, transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		private string m_Name;

		public string name
		{
			get { return this is Component lComponent ? lComponent.gameObject.m_Name : m_Name; }
			set { if (this is Component lComponent) lComponent.gameObject.m_Name = value; else m_Name = value; }
		}

		// "Fake null": a destroyed object equals null.
		public static bool operator ==(Object aLeft, Object aRight)
		{
			bool lLeftNull = (object)aLeft == null || aLeft.m_Destroyed;
			bool lRightNull = (object)aRight == null || aRight.m_Destroyed;
			return lLeftNull || lRightNull ? lLeftNull && lRightNull : ReferenceEquals(aLeft, aRight);
		}

		public static bool operator !=(Object aLeft, Object aRight) => !(aLeft == aRight);
		public static implicit operator bool(Object exists) => exists != null;
		public override bool Equals(object aOther) => aOther is Object lOther ? this == lOther : aOther == null && m_Destroyed;
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// Uses the short type name, where the engine's ToString shows the namespace-qualified one,
		/// such as UnityEngine.Camera.
		/// </summary>
		public override string ToString() => name + " (" + GetType().Name + ")";
		internal Object ShallowCopy() => (Object)MemberwiseClone();

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);
		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }
		public static Object FindObjectOfType(Type type) => Engine.FindObjectOfType(type);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_Asset;
		internal string m_Scene;

		public GameObject() : this("New Game Object") {}

		public GameObject(string name)
		{
			this.name = name;
			Engine.Register(this);
			// Every object starts with a RectTransform here, unlike the engine, which gives a
			// plain Transform to objects that are not UI.
			Engine.CreateComponent(typeof(RectTransform), this);
		}

		public Transform transform => (Transform)m_Components[0];
		public GameObject gameObject => this;
		public int layer { get; set; }
		public bool activeSelf => m_Active;
		public bool activeInHierarchy => m_Active && ((object)transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);

		internal bool IsAsset
		{
			get
			{
				Transform lRoot = transform;
				while ((object)lRoot.m_Parent != null) lRoot = lRoot.m_Parent;
				return lRoot.gameObject.m_Asset;
			}
		}

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			m_Active = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			Component lComponent = Engine.CreateComponent(componentType, this);
			Engine.Refresh(lComponent);
			return lComponent;
		}

		public T GetComponent<T>()
		{
			foreach (Component lComponent in m_Components)
			{
				if (lComponent is T lFound) return lFound;
			}
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			List<T> lFound = new List<T>();
			Collect(typeof(T), lFound, false, true);
			return lFound.Count > 0 ? lFound[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> lFound = new List<T>();
			Collect(typeof(T), lFound, includeInactive, false);
			return lFound.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> lFound = new List<Component>();
			Collect(type, lFound, false, false);
			return lFound.ToArray();
		}

		// Depth first over this object and its children; inactive objects only when asked.
		private void Collect(Type aType, IList aFound, bool aIncludeInactive, bool aFirstOnly)
		{
			if (!aIncludeInactive && !activeInHierarchy) return;
			Stack<GameObject> lStack = new Stack<GameObject>();
			lStack.Push(this);
			while (lStack.Count > 0)
			{
				GameObject lObject = lStack.Pop();
				if (!aIncludeInactive && !lObject.m_Active) continue;
				foreach (Component lComponent in lObject.m_Components)
				{
					if (!aType.IsInstanceOfType(lComponent)) continue;
					aFound.Add(lComponent);
					if (aFirstOnly) return;
				}
				List<Transform> lChildren = lObject.transform.m_Children;
				for (int i = lChildren.Count - 1; i >= 0; i--) lStack.Push(lChildren[i].gameObject);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken, m_Started, m_OnEnabled;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.transform;
		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.Refresh(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Done = true; }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject lInstance = (ScriptableObject)Activator.CreateInstance(type, true);
			lInstance.name = "";
			Engine.Send(lInstance, "Awake");
			Engine.Send(lInstance, "OnEnable");
			return lInstance;
		}
	}

	// World values are the parent's plus the local ones (no rotation or scale maths).
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }
		public Transform parent => m_Parent;
		public int childCount => m_Children.Count;

		public Vector3 position
		{
			get { return (object)m_Parent == null ? localPosition : m_Parent.position + localPosition; }
			set { localPosition = (object)m_Parent == null ? value : value - m_Parent.position; }
		}

		public Vector3 eulerAngles
		{
			get { return (object)m_Parent == null ? localEulerAngles : m_Parent.eulerAngles + localEulerAngles; }
			set { localEulerAngles = (object)m_Parent == null ? value : value - m_Parent.eulerAngles; }
		}

		public Quaternion localRotation
		{
			get { return new Quaternion { m_Euler = localEulerAngles }; }
			set { localEulerAngles = value.m_Euler; }
		}

		public Transform GetChild(int index) => m_Children[index];
		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 lWorld = position;
			if ((object)m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if ((object)parent != null) parent.m_Children.Add(this);
			if (worldPositionStays) position = lWorld;
			Engine.Refresh(gameObject);
		}

		public void SetAsFirstSibling() { MoveSibling(0); }
		public void SetAsLastSibling() { MoveSibling(-1); }

		private void MoveSibling(int aIndex)
		{
			if ((object)m_Parent == null) return;
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Insert(aIndex < 0 ? m_Parent.m_Children.Count : aIndex, this);
		}

		public Vector3 InverseTransformPoint(Vector3 position) => position - this.position;
		public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
	}

	// Every game object carries one; the anchored position is the local position.
	public sealed class RectTransform : Transform
	{
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 anchorMin { get; set; }
		public Vector2 anchorMax { get; set; }
		public Vector2 sizeDelta { get; set; }
		public Vector2 pivot { get; set; }
		/// <summary>
		/// The rect always starts at (0, 0) and is sized by sizeDelta alone. The engine offsets it
		/// by the pivot (x is -pivot.x times width) and sizes it from the anchors as well.
		/// </summary>
		public Rect rect => new Rect(0f, 0f, sizeDelta.x, sizeDelta.y);
	}
}
