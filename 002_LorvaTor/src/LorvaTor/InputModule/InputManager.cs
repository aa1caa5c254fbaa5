#region

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

#endregion

namespace LorvaTor.InputModule {
	/// <summary>
	/// Base for per-frame input tracking. Subclasses fill the per-frame lists in AnalyseInputs;
	/// Update then raises the callbacks and publishes the matching flags and id arrays. The mouse
	/// pointer always uses finger id -1.
	/// </summary>
	public abstract class InputManager : MonoSingleton<InputManager> {
		protected bool m_OnMouseTouch;

		/// <summary>
		/// Fingers that are currently being held (Mobile only).
		/// </summary>
		protected int[] mOnHoldFingerIds;
		
		/// <summary>
		/// Fingers that are currently being dragged.
		/// </summary>
		protected int[] mOnDragFingerIds;

		/// <summary>
		/// Fingers that entered that frame. Mouse Button down (Mouse only).
		/// </summary>
		protected int[] mOnTouchDownFingerIds;

		/// <summary>
		/// Fingers that exited that frame. Mouse Button released (Mouse Only).
		/// </summary>
		protected int[] mOnTouchUpFingerIds;

		/// <summary>
		/// Fingers that pressed and released that frame.
		/// </summary>
		protected int[] mOnTapFingerIds;

		/// <summary>
		/// Finger that are currently Touching.
		/// </summary>
		protected int[] mOnTouchFingerIds;

		private Ray mSingleTouchRay;
		protected Vector2 mSingleTouchPosition;
		private bool m_TutorialInputBlock = false;

		/// <summary>
		/// The amount of touches the game currently has.
		/// </summary>
		protected int mTouchCount;

		protected Vector2 mDragVector;

		protected float mCurrentDraggingCount;
		protected float mPreviousPinchDistance;
		protected float mPinchDelta;
		public float TimeToBeInHoldMode = 0.6f;
		public LayerMask UILayers;

		/// <summary>
		/// All currently active touches. Look at InputData.cs to see information regarding the struct.
		/// </summary>
		public Dictionary<int, InputData> touches = new Dictionary<int, InputData>();

		/// <summary>
		/// Fingers that are currently being held (Mobile only).
		/// </summary>
		protected List<int> mHoldTouches = new List<int>();
		
		/// <summary>
		/// Fingers that are currently being dragged.
		/// </summary>
		protected List<int> mDragTouches = new List<int>();

		/// <summary>
		/// Fingers that tapped. Determined by Unity Input since the inputs
		/// in here are transformed to be used in mobile and desktop.
		/// </summary>
		protected List<int> mTapReleasedTouches = new List<int>();

		/// <summary>
		/// Fingers that entered that frame. Mouse Button down (Mouse only).
		/// </summary>
		protected List<int> mTouchDownTouches = new List<int>();

		/// <summary>
		/// Fingers that exited that frame. Mouse Button released (Mouse Only).
		/// </summary>
		protected List<int> mTouchUpTouches = new List<int>();

		/// <summary>
		/// Finger that are currently Touching.
		/// </summary>
		protected List<int> mTouchTouches = new List<int>();

		#region Events

		/// <summary>
		/// Called once per finger that has the flag OnTap as true.
		/// <see cref="InputData"/>
		/// </summary>
		public Action<InputData> OnTapTrigger;

		/// <summary>
		/// Called once per finger that has the flag OnTouchDown as true
		/// <see cref="InputData"/>
		/// </summary>
		public Action<InputData> OnTouchDownTrigger;

		/// <summary>
		/// Called once per finger that has the flag OnTouchUp as true
		/// <see cref="InputData"/>
		/// </summary>
		public Action<InputData> OnTouchUpTrigger;

		/// <summary>
		/// Called once per finger that has the flag OnDrag as true
		/// <see cref="InputData"/>
		/// </summary>
		public Action<InputData> OnTouchDragTrigger;

		/// <summary>
		/// Called once per finger that has the flag OnHold as true
		/// <see cref="InputData"/>
		/// </summary>
		public Action<InputData> OnTouchHoldTrigger;

		/// <summary>
		/// Called once per finger that has the flag OnTouch as true
		/// <see cref="InputData"/>
		/// </summary>
		public Action<InputData> OnTouchTrigger;

		/// <summary>
		/// Called on Android devices when back butoon is clicked
		/// </summary>
		public Action OnAndroidBackButtonClick;

		#endregion

		#region Properties

		/// <summary>
		/// Returns null, not an empty array, when no finger tapped this frame, so callers must
		/// check OnTap first. The other FingerIds getters follow the same rule.
		/// </summary>
		public int[] OnTapFingerIds {
			get {
				if (OnTap) {
					return mOnTapFingerIds;
				}

				return null;
			}
		}

		public int[] OnDragFingerIds {
			get {
				if (OnDrag) {
					return mOnDragFingerIds;
				}

				return null;
			}
		}

		public int[] OnHoldFingerIds {
			get {
				if (OnHold) {
					return mOnHoldFingerIds;
				}

				return null;
			}
		}

		public int[] OnTouchDownFingerIds {
			get {
				if (OnTouchDown) {
					return mOnTouchDownFingerIds;
				}

				return null;
			}
		}

		public int[] OnTouchUpFingerIds {
			get {
				if (OnTouchUp) {
					return mOnTouchUpFingerIds;
				}

				return null;
			}
		}

		public int[] OnTouchFingerIds {
			get {
				if (OnTouch) {
					return mOnTouchFingerIds;
				}

				return null;
			}
		}

		/// <summary>
		/// Screen.dpi reports 0 when the platform cannot tell, and dividing by it would give
		/// infinity. 90 is used in that case so DraggingDirection and PinchDelta stay finite.
		/// </summary>
		public float dpi {
			get {
				if (Screen.dpi == 0) {
					return 90;
				} else {
					return Screen.dpi;
				}
			}
		}

		/// <summary>
		/// Whether any finger is currently being held, for more information see the fingerIds
		/// </summary>
		public bool OnHold {
			get; private set;
		}

		/// <summary>
		/// Whether any finger is currently dragging, for more information see the fingerIds
		/// </summary>
		public bool OnDrag {
			get; private set;
		}

		/// <summary>
		/// Whether any finger entered this frame, for more information see the fingerIds
		/// </summary>
		public bool OnTouchDown {
			get; private set;
		}

		/// <summary>
		/// Whether any finger exited this frame, for more information see the fingerIds
		/// </summary>
		public bool OnTouchUp {
			get; private set;
		}

		/// <summary>
		/// Whether any finger touched and exited this frame, for more information see the fingerIds
		/// </summary>
		public bool OnTap {
			get; private set;
		}

		/// <summary>
		/// Whether any finger is touching this frame, for more information see the fingerIds
		/// </summary>
		public bool OnTouch {
			get; private set;
		}

		/// <summary>
		/// Ray calculated for a single touch. This value is set to the first finger that creates a ray
		/// and finishes using the same finger.
		/// </summary>
		public Ray SingleTouchRay {
			get { return mSingleTouchRay; }
		}

		/// <summary>
		/// For a single touch will be the position of the touch used to compute the ray.
		/// </summary>
		public Vector2 SingleTouchPosition {
			get { return mSingleTouchPosition; }
		}

		/// <summary>
		/// Amount of touches in this frame.
		/// </summary>
		public int TouchCount {
			get { return mTouchCount; }
		}

		/// <summary>
		/// Calculation of the average direction of the touches this frame.
		/// </summary>
		public Vector2 DraggingDirection {
			// Dividing by dpi turns pixels into inches, so drag speed reads the same across screen
			// densities. For example, 180 px at 90 dpi gives 2.
			get { return mDragVector / dpi; }
		}

		/// <summary>
		/// Difference between the distance of the two fingers this frame and the last one.
		/// Only used with two touches.
		/// </summary>
		public float PinchDelta {
			get { return mPinchDelta; }
			// The setter stores the value already divided by dpi, so subclasses hand it raw pixel
			// or scroll values. Passing 0 always stores 0.
			protected set { mPinchDelta = value / dpi; }
		}

		protected InputData this[int fingerId] {
			get { return touches[fingerId]; }
		}

		#endregion

		protected override void Awake() {
			base.Awake();

			// Sets up the mouse slot ahead of time so lookups of id -1 never throw before the
			// first click.
			touches[-1] = new InputData();
		}

		private void Update() {
			// Escape maps to the Android back button. It is checked before the tutorial block, so
			// back still fires while input is blocked.
			if (Input.GetKeyDown(KeyCode.Escape)) {
				if (OnAndroidBackButtonClick != null) {
					OnAndroidBackButtonClick();
				}
			}

			// While blocked, nothing is reset or analysed, so the flags, id arrays and positions
			// from the last processed frame stay as they were.
			if (m_TutorialInputBlock) {
				return;
			}
			
			// Must run before AnalyseInputs. The lists and flags only hold one frame's events, and
			// ResetVariables also clears m_OnMouseTouch, which the analysis sets again.
			ResetVariables();

			AnalyseInputs();

			// A mouse press counts as exactly one touch, whatever Input.touchCount says.
			mTouchCount = m_OnMouseTouch ? 1 : Input.touchCount;

			mDragVector = Vector2.zero;
			// The subclass adds this frame's drag to the vector and measures the pinch.
			AnalysePinch();

			// Callbacks only fire when there is at least one touch and a main camera. A mouse
			// release sets m_OnMouseTouch, so up and tap events still arrive on that frame.
			if (mTouchCount > 0 && Camera.main != null) {
				// Snapshot of the drag count after this frame's pinch analysis. The next AnalysePinch
				// compares against it and zeroes the delta when a finger joins or leaves.
				mCurrentDraggingCount = mDragTouches.Count;

				if (m_OnMouseTouch) {
					mSingleTouchRay = Camera.main.ScreenPointToRay(Input.mousePosition);
					mSingleTouchPosition = Input.mousePosition;
				} else {
					mSingleTouchRay = Camera.main.ScreenPointToRay(Input.touches[0].position);
					mSingleTouchPosition = Input.touches[0].position;
				}

				// Order of events within a frame: down, tap, up, hold, drag, touch. A tap is
				// reported before its matching up.
				if (mTouchDownTouches.Count > 0) {
					NotifyOnTouchDown(mTouchDownTouches.ToArray());
				}

				if (mTapReleasedTouches.Count > 0) {
					NotifyOnTap(mTapReleasedTouches.ToArray());
				}

				if (mTouchUpTouches.Count > 0) {
					NotifyOnTouchUp(mTouchUpTouches.ToArray());
				}

				if (mHoldTouches.Count > 0) {
					NotifyOnHold(mHoldTouches.ToArray());
				}

				if (mDragTouches.Count > 0) {
					NotifyOnDrag(mDragTouches.ToArray());
				}

				if (mTouchTouches.Count > 0) {
					NotifyOnTouch(mTouchTouches.ToArray());
				}
			}
		}

		public void ActivateTutorialBlock() {
			m_TutorialInputBlock = true;
		}

		public void DeactivateTutorialBlock() {
			m_TutorialInputBlock = false;
		}

		protected abstract void AnalysePinch();
		protected abstract void AnalyseInputs();

		private void ResetVariables() {
			// Reset waits until the frame after release, so up and tap handlers can still read the
			// finger's data. The mouse (id -1) has no touch phase and is reset once released.
			foreach (int fingerId in mTouchUpTouches) {
				if (fingerId == -1) {touches[-1].Reset(); continue;}

				if (touches[fingerId].Touch.phase == TouchPhase.Canceled || touches[fingerId].Touch.phase == TouchPhase.Ended) {
					touches[fingerId].Reset();
				}
			}

			mHoldTouches.Clear();
			mDragTouches.Clear();
			mTapReleasedTouches.Clear();
			mTouchDownTouches.Clear();
			mTouchUpTouches.Clear();
			mTouchTouches.Clear();

			OnDrag = false;
			OnHold = false;
			OnTap = false;
			OnTouchDown = false;
			OnTouchUp = false;
			OnTouch = false;

			m_OnMouseTouch = false;
		}

		#region Touchables

		//Used to check if there is a touch over a UI area.
		protected bool IsTouchOverUI(Vector2 aTouchPosition) {
			List<RaycastResult> results = new List<RaycastResult>();
			PointerEventData eventData = new PointerEventData(EventSystem.current);
			eventData.position = aTouchPosition;

			EventSystem.current.RaycastAll(eventData, results);

			if (results.Count > 0) {
				foreach (RaycastResult result in results) {
					// True when the hit object's layer bit is in the UILayers mask. For example,
					// layer 5 gives 1<<5 = 32, and OR-ing it in leaves the mask unchanged only if
					// that bit is already set.
					if (UILayers.value == (UILayers.value | 1 << result.gameObject.layer)) {
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Raycasts from every camera not on a UI layer and skips hits on UI layers. Each
		/// GameObject is listed once, even when several cameras or colliders hit it.
		/// </summary>
		public List<GameObject> FindTouchedGameObjects(Vector3 aTouchPosition) {
			List<GameObject> currentHit = new List<GameObject>();

			foreach (Camera cam in Camera.allCameras) {
				if (UILayers.value == (UILayers.value | 1 << cam.gameObject.layer)) {
					continue;
				}

				Ray raycastRay = cam.ScreenPointToRay(new Vector3(aTouchPosition.x, aTouchPosition.y, cam.nearClipPlane));
				RaycastHit[] hits = Physics.RaycastAll(raycastRay);

				for (int i = 0; i < hits.Length; i++) {
					Transform hitTransform = hits[i].transform;

					if (UILayers.value == (UILayers.value | 1 << hitTransform.gameObject.layer)) {
						continue;
					}

					if(!currentHit.Contains(hitTransform.gameObject))
						currentHit.Add(hitTransform.gameObject);
				}
			}

			return currentHit;
		}

		/// <summary>
		/// Covers every stored entry, including ended fingers not yet reset. Returns 0 when none
		/// has any duration.
		/// </summary>
		public float GetMaxTouchedDuration() {
			float max = 0;

			foreach (KeyValuePair<int, InputData> kp in touches) {
				if (kp.Value.TouchDuration > max) {
					max = kp.Value.TouchDuration;
				}
			}

			return max;
		}

		/// <summary>
		/// Get a ray in the position of one of the fingers. This will verify if the position was on UI or not
		/// </summary>
		/// <returns>RayCast in the position of the finger</returns>
		/// <param name="fingerId">The finger you wish to retrieve a raycast. </param>
		public Ray GetRay(int fingerId) {
			if (fingerId == -1) {
				return mSingleTouchRay;
			}

			// Throws KeyNotFoundException for a finger id never seen, and needs Camera.main to be
			// set.
			return Camera.main.ScreenPointToRay(this[fingerId].Touch.position);
		}

		public virtual bool IsOverUI(int fingerId) {
			if (fingerId == -1) {
				if (EventSystem.current && EventSystem.current.IsPointerOverGameObject()) {
					return true;
				}
			} else {
				if (EventSystem.current && EventSystem.current.IsPointerOverGameObject(fingerId)) {
					return true;
				}
			}

			return false;
		}

		public bool IsOverUIGameObject(GameObject aGameObject) {
			// Checks every stored entry, including the idle mouse slot at its last position.
			// Returns true as soon as any of them hits aGameObject.
			foreach (KeyValuePair<int, InputData> touch in touches) {
				List<RaycastResult> results = new List<RaycastResult>();
				PointerEventData eventData = new PointerEventData(EventSystem.current);
				eventData.position = touch.Value.CurrentPosition;

				EventSystem.current.RaycastAll(eventData, results);

				if (results.Count > 0) {
					foreach (RaycastResult result in results) {
						if (result.gameObject == aGameObject) {
							return true;
						}
					}
				}
			}

			return false;
		}

		#endregion

		#region Touches

		public List<InputData> GetOnTap() {
			// Throws when no finger tapped this frame, because OnTapFingerIds is then null. The
			// same holds for the other Get methods.
			return OnTapFingerIds.Select(id => touches[id]).ToList();
		}

		public List<InputData> GetOnTouchDown() {
			return OnTouchDownFingerIds.Select(id => touches[id]).ToList();
		}

		public List<InputData> GetOnTouchUp() {
			return OnTouchUpFingerIds.Select(id => touches[id]).ToList();
		}

		public List<InputData> GetOnDrag() {
			return OnDragFingerIds.Select(id => touches[id]).ToList();
		}

		public List<InputData> GetOnHold() {
			return OnHoldFingerIds.Select(id => touches[id]).ToList();
		}

		public List<InputData> GetOnTouch() {
			return OnTouchFingerIds.Select(id => touches[id]).ToList();
		}

		#endregion

		#region NotifyOnTrigger

		private void NotifyOnTouchDown(int[] fingerIds) {
			foreach (int id in fingerIds) {
				if (OnTouchDownTrigger != null) {
					OnTouchDownTrigger(touches[id]);
				}
			}

			// The flag and the array are set after the callbacks run, so handlers still see the
			// values from before this frame's events.
			OnTouchDown = true;
			mOnTouchDownFingerIds = fingerIds;
		}

		private void NotifyOnTap(int[] fingerIds) {
			foreach (int id in fingerIds) {
				if (OnTapTrigger != null) {
					OnTapTrigger(touches[id]);
				}
			}

			OnTap = true;
			mOnTapFingerIds = fingerIds;
		}

		private void NotifyOnTouchUp(int[] fingerIds) {
			foreach (int id in fingerIds) {
				if (OnTouchUpTrigger != null) {
					OnTouchUpTrigger(touches[id]);
				}
			}

			OnTouchUp = true;
			mOnTouchUpFingerIds = fingerIds;
		}

		private void NotifyOnHold(int[] fingerIds) {
			foreach (int id in fingerIds) {
				if (OnTouchHoldTrigger != null) {
					OnTouchHoldTrigger(touches[id]);
				}
			}

			OnHold = true;
			mOnHoldFingerIds = fingerIds;
		}

		private void NotifyOnDrag(int[] fingerIds) {
			foreach (int id in fingerIds) {
				if (OnTouchDragTrigger != null) {
					OnTouchDragTrigger(touches[id]);
				}
			}

			OnDrag = true;
			mOnDragFingerIds = fingerIds;
		}

		private void NotifyOnTouch(int[] fingerIds) {
			foreach (int id in fingerIds) {
				if (OnTouchTrigger != null) {
					OnTouchTrigger(touches[id]);
				}
			}

			OnTouch = true;
			mOnTouchFingerIds = fingerIds;
		}

		#endregion
	}
}
