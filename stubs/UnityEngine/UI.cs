// Stands in for the game engine's UI, event and event-system types (data holders; no layout or rendering).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// Runtime listeners, and the calls wired in the editor (persistent): an object and a method that its components answer,
	// copied with the object remapped when their component is instantiated; those are made first.
	[Serializable]
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> m_Calls = new List<Delegate>();
		[SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		public int GetPersistentEventCount() => m_PersistentCalls.Count;
		public string GetPersistentMethodName(int index) => m_PersistentCalls[index].m_MethodName;
		public void RemoveAllListeners() { m_Calls.Clear(); }

		internal void InvokePersistent(object aArgument)
		{
			foreach (PersistentCall lCall in m_PersistentCalls)
			{
				foreach (Component lComponent in lCall.m_Target.m_Components.ToArray()) Engine.Send(lComponent, lCall.m_MethodName, aArgument);
			}
		}
	}

	[Serializable]
	internal class PersistentCall
	{
		public GameObject m_Target;
		public string m_MethodName;
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }

		public void Invoke()
		{
			InvokePersistent(null);
			foreach (Delegate lCall in m_Calls.ToArray()) ((UnityAction)lCall)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }

		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0);
			foreach (Delegate lCall in m_Calls.ToArray()) ((UnityAction<T0>)lCall)(arg0);
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	public class Button : Behaviour
	{
		public bool interactable { get; set; } = true;
		public UnityEvent onClick { get; private set; } = new UnityEvent();
	}

	public class Toggle : Behaviour
	{
		private bool m_IsOn;

		public bool interactable { get; set; } = true;
		public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

		// Raises onValueChanged only when the value changes.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Behaviour
	{
		private float m_Value;

		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

		// Clamped to [minValue, maxValue]; raises onValueChanged when it changes.
		public float value
		{
			get { return m_Value; }
			set
			{
				float lValue = Math.Max(minValue, Math.Min(maxValue, value));
				if (lValue == m_Value) return;
				m_Value = lValue;
				onValueChanged.Invoke(lValue);
			}
		}
	}

	public class ScrollRect : Behaviour
	{
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; }
		public Vector2 velocity { get; set; }
	}

	public class Dropdown : Behaviour
	{
		public int value { get; set; }
		/// <summary>
		/// Both do nothing in this stub, so the dropdown never holds any options, while Unity
		/// clears or extends its option list.
		/// </summary>
		public void ClearOptions() {}
		public void AddOptions(List<string> options) {}
	}

	public class LayoutElement : Behaviour
	{
		public float minHeight { get; set; }
		public float preferredHeight { get; set; }
	}

	public class HorizontalLayoutGroup : Behaviour
	{
		public float spacing { get; set; }
	}

	public class VerticalLayoutGroup : Behaviour
	{
		public float spacing { get; set; }
		/// <summary>
		/// Null until it is set in this stub, while Unity's layout groups start with an empty
		/// RectOffset.
		/// </summary>
		public RectOffset padding { get; set; }
	}

	public class CanvasScaler : Behaviour
	{
		public float matchWidthOrHeight { get; set; }
	}

	public struct SpriteState
	{
		public Sprite pressedSprite { get; set; }
	}
}

namespace UnityEngine.EventSystems
{
	// There is no UI hit test: no pointer is ever over the UI.
	public class EventSystem : Behaviour
	{
		public static EventSystem current
		{
			get
			{
				foreach (EventSystem lSystem in Engine.Running<EventSystem>()) return lSystem;
				return null;
			}
		}

		public GameObject currentSelectedGameObject { get; private set; }
		/// <summary>
		/// Only stores the object here, while Unity also sends deselect and select events to the
		/// old and new objects.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
		public bool IsPointerOverGameObject() => false;
		public bool IsPointerOverGameObject(int pointerId) => false;
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) {}

		public Vector2 position { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}
}
