/*
 * Base asset for modules that set themselves up under a named parent object, plus a list entry
 * that calls a stored method by reflection on click. GlobalInit creates a parent object named
 * TypeName under the given transform and then calls Initialize. The default Initialize spawns
 * SingletonInstance beneath that parent.
 */
using System;
using UnityEngine;

namespace LorvaTor
{
	[Serializable]
	public abstract class BaseModule : ScriptableObject
	{
		[HideInInspector] public GameObject SingletonInstance;
		public string TypeName;
		public bool IsInEditMode;
		public bool NeedToSaveModule;
		public bool UseInDebugOnly;

		protected GameObject _ParentObject;

		public bool HasBeenInitialized { get; private set; }

		public void GlobalInit(Transform aParent)
		{
			HasBeenInitialized = true;
			_ParentObject = new GameObject(TypeName);
			_ParentObject.transform.SetParent(aParent);
			Initialize();
		}

		protected virtual void Initialize()
		{
			if (SingletonInstance != null)
			{
				var instantiatedGo = GameObject.Instantiate(SingletonInstance); //instantiate prefab
				instantiatedGo.transform.SetParent(_ParentObject.transform); //put it under the module's parent object
			}
		}

		public virtual void OnInitiationCompleted() { }

		public abstract string GetModuleDescription();
	}

	public class GenericListElement : MonoBehaviour
	{
		/// <summary>
		/// The flags include static and non-public members, so OnClick can reach private or static
		/// methods named in SetInfo.
		/// </summary>
		const System.Reflection.BindingFlags BINDING_FLAGS = System.Reflection.BindingFlags.InvokeMethod |
										System.Reflection.BindingFlags.Instance |
										System.Reflection.BindingFlags.Static |
										System.Reflection.BindingFlags.Public | 
										System.Reflection.BindingFlags.NonPublic;

		object m_Instance;
		string m_Method;
		object[] m_Params;

		public void SetInfo(object aInstance, string aMethod, object[] aParams)
		{
			m_Instance = aInstance;
			m_Method = aMethod;
			m_Params = aParams;
		}

		public virtual void OnClick()
		{
			// SetInfo must be called first, because the stored instance is used to find the
			// method; the stored parameters are passed as they are.
			m_Instance.GetType().InvokeMember(
						m_Method, BINDING_FLAGS, null, 
						m_Instance, m_Params);
		}

		public virtual void SetSelected(bool aSelected)
		{

		}

		public object GetParam(int aIndex)
		{
			return m_Params[aIndex];
		}
	}
}
