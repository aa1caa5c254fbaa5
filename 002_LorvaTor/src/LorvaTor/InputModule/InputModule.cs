/*
 * Creates the input manager object when the module starts. If UseCombinedMouseTouchInputManager is
 * set, it copies SingletonInstance; otherwise it copies TouchInputManager. The copy is renamed and
 * placed under _ParentObject.
 */
using System;
using UnityEngine;

namespace LorvaTor.InputModule {
	[Serializable]
	public class InputModule : BaseModule {
		public GameObject TouchInputManager;
		public GameObject MouseInputManager;

		public bool UseCombinedMouseTouchInputManager;

		protected override void Initialize() {
			GameObject inputManager = null;

			// If the chosen source object is null, nothing is created and nothing is parented.
			if (UseCombinedMouseTouchInputManager) {
				if (SingletonInstance != null) {
					inputManager = Instantiate(SingletonInstance);
				}
			} else {
				if (TouchInputManager != null) {
					inputManager = Instantiate(TouchInputManager);
				}
			}

			if (inputManager != null) {
				inputManager.name = "InputManager";
				inputManager.transform.SetParent(_ParentObject.transform);
			}
		}

		public override string GetModuleDescription() {
			return "Input Module allows for fast integrations for tools such as the InputTouchManager. " +
			       "The InputTouchManager helps parse touch and mouse data, for easier touch input management for mobile devices. ";
		}
	}
}
