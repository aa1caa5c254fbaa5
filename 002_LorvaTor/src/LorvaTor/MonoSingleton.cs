using UnityEngine;

namespace LorvaTor
{
	/// <summary>
	/// Singleton base of the framework managers. The instance is the component registered in Awake,
	/// so a subclass of T placed in the scene is the one returned. When none exists, Instance adds T
	/// to a new GameObject.
	/// </summary>
	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		private static T s_Instance;

		public static T Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return s_Instance;
			}
		}

		public static bool IsInstantiated
		{
			get { return s_Instance != null; }
		}

		/// <summary>
		/// A manager at the root of its scene lives on through scene loads, with what hangs under it.
		/// </summary>
		protected virtual void Awake()
		{
			s_Instance = (T)this;
			if (transform.parent == null)
			{
				DontDestroyOnLoad(gameObject);
			}
		}

		protected virtual void OnDestroy()
		{
			if (s_Instance == this)
			{
				s_Instance = null;
			}
		}
	}
}
