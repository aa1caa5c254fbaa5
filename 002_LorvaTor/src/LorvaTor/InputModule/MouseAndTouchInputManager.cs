/*
 * Reads finger touches and the left mouse button in the same frame, and tracks the mouse as finger
 * id -1 in the shared touches dictionary. The base Update first calls AnalyseInputs, which fills
 * the per-frame down, up, tap, hold, drag and touch lists. It then calls AnalysePinch, which reads
 * the drag list and the m_OnMouseTouch flag that the mouse pass has just set. Each InputData
 * persists across frames, so drag and hold flags stay set until the next press resets them.
 */
#region

using System;
using UnityEngine;

#endregion

namespace LorvaTor.InputModule {
	public class MouseAndTouchInputManager : InputManager {
		private Vector2 mPreviousMousePosition;

		/// <summary>
		/// Factor of the scroll wheel when used.
		/// </summary>
		public float scrollWheelFactor = 1;

		/// <summary>
		/// Fingers are analysed before the mouse, so in each per-frame list the finger ids come
		/// before -1.
		/// </summary>
		protected override void AnalyseInputs() {
			AnalyseFingerTouches();
			AnalyseMouseClick();
		}

		protected override void AnalysePinch() {
			PinchDelta = 0;

			// A non-zero scroll wheel takes priority over a finger pinch. The setter divides by
			// dpi, so a scroll of 0.1 with factor 1 at 160 dpi gives 0.000625.
			float scrollDelta = Input.GetAxis("Mouse ScrollWheel");

			if (scrollDelta != 0) {
				PinchDelta = scrollDelta * scrollWheelFactor;
			} else {
				if (mDragTouches.Count > 0) {
					float distance = 0;

					for (int i = 0; i < mDragTouches.Count; i++) {
						int currentId = mDragTouches[i];

						InputData currentTouch = this[currentId];

						// Each dragged finger is paired with the next one in the list, wrapping
						// round to the first. Two fingers at (0,0) and (3,4) add 5 twice, for a
						// distance of 10. Pairs that include the mouse add nothing.
						int nextId = mDragTouches[(i + 1) % mDragTouches.Count];
						InputData nextTouch = this[nextId];

						if (currentId == -1) {
							// The mouse (-1) has no Touch.deltaPosition: it adds its movement since
							// the last frame.
							mDragVector += currentTouch.DeltaPosition;
						} else {
							mDragVector += currentTouch.Touch.deltaPosition;
						}

						if (currentId != -1 && nextId != -1) {
							distance += Vector2.Distance(currentTouch.Touch.position, nextTouch.Touch.position);
						}
					}

					// When a mouse is present and its button was active this frame, this step is
					// skipped and the stored previous distance is left unchanged.
					if (!Input.mousePresent || !m_OnMouseTouch) {
						PinchDelta = distance - mPreviousPinchDistance;
						mPreviousPinchDistance = distance;

						// Update stores the drag count after this call, so this compares against
						// last frame's count. When a finger joins or leaves, the summed distance
						// jumps, so the delta is zeroed, but the new distance is still kept for
						// the next frame.
						if (mCurrentDraggingCount != mDragTouches.Count) {
							PinchDelta = 0;
						}
					}
				}
			}
		}

		private void AnalyseFingerTouches() {
			foreach (Touch touch in Input.touches) {
				int fingerId = touch.fingerId;
				TouchPhase phase = touch.phase;

				if (!touches.ContainsKey(fingerId)) {
					touches[fingerId] = new InputData();
				}

				bool isOverUI = IsTouchOverUI(touch.position);

				InputData currentTouch = touches[fingerId];

				// A new press clears whatever an earlier use of this finger id left behind. The
				// began frame is reported only as touch down, never as touch, drag or hold.
				if (touch.phase == TouchPhase.Began) {
					currentTouch.Reset();

					mTouchDownTouches.Add(fingerId);

					touches[fingerId].StartPosition = touches[fingerId].CurrentPosition = touch.position;
					touches[fingerId].TouchID = fingerId;
					touches[fingerId].HasStartedOverUI = isOverUI;
				} else {
					currentTouch.TouchDuration += Time.deltaTime;

					// Once a finger has moved, it stays in drag on every later frame until
					// release, even while stationary. DeltaPosition is measured against last
					// frame's position because CurrentPosition is only updated further down.
					if (phase == TouchPhase.Moved || (phase == TouchPhase.Stationary && currentTouch.HasBeenDragged)) {
						currentTouch.TouchDragDuration += Time.deltaTime;
						currentTouch.HasBeenDragged = true;

						mDragTouches.Add(fingerId);

						touches[fingerId].DeltaPosition = touch.position - touches[fingerId].CurrentPosition;
					} else {
						currentTouch.TouchDragDuration = 0;

						touches[fingerId].DeltaPosition = Vector2.zero;
					}

					// Hold time grows only while the finger is stationary and has never dragged.
					// With the default of 0.6 s at 60 fps, a still finger enters hold after about
					// 36 frames and stays in the hold list every frame after that.
					if (phase == TouchPhase.Stationary && !currentTouch.HasBeenDragged) {
						currentTouch.TouchHoldDuration += Time.deltaTime;

						if (currentTouch.TouchHoldDuration >= TimeToBeInHoldMode) {
							currentTouch.HasBeenHeld = true;

							mHoldTouches.Add(fingerId);
						}
					} else {
						currentTouch.TouchHoldDuration = 0;
					}

					if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) {
						// A release counts as a tap only if the finger neither dragged nor reached
						// hold.
						if (!currentTouch.HasBeenDragged && !currentTouch.HasBeenHeld) {
							mTapReleasedTouches.Add(fingerId);
						}

						mTouchUpTouches.Add(fingerId);
					}

					if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary) {
						mTouchTouches.Add(fingerId);
					}

					touches[fingerId].CurrentPosition = touch.position;
				}

				touches[fingerId].IsOverUI = isOverUI;
				touches[fingerId].Touch = touch;
				currentTouch.TouchedGameObjects = FindTouchedGameObjects(touch.position);
			}
		}

		/// <summary>
		/// The mouse, as finger id -1, beside the finger touches.
		/// </summary>
		private void AnalyseMouseClick() {
			if (!touches.ContainsKey(-1)) {
				touches[-1] = new InputData();
			}

			InputData currentTouch = touches[-1];
			bool isOverUI = IsTouchOverUI(Input.mousePosition);

			if (Input.GetMouseButtonDown(0)) {
				m_OnMouseTouch = true;
				currentTouch.Reset();

				mTouchDownTouches.Add(-1);

				// Setting the previous position on press makes the first frame show no movement,
				// so that frame counts toward hold, not drag.
				mPreviousMousePosition = Input.mousePosition;

				currentTouch.StartPosition = currentTouch.CurrentPosition = Input.mousePosition;
				currentTouch.HasStartedOverUI = isOverUI;
			}

			if (Input.GetMouseButton(0)) {
				m_OnMouseTouch = true;
				currentTouch.TouchDuration += Time.deltaTime;

				if (Vector2.Distance(mPreviousMousePosition, Input.mousePosition) != 0 || currentTouch.HasBeenDragged) {
					currentTouch.TouchDragDuration += Time.deltaTime;
					currentTouch.HasBeenDragged = true;

					mDragTouches.Add(-1);
				}

				if (!currentTouch.HasBeenDragged && Mathf.Approximately(Vector2.Distance(mPreviousMousePosition, Input.mousePosition), 0)) {
					currentTouch.TouchHoldDuration += Time.deltaTime;

					if (currentTouch.TouchHoldDuration >= TimeToBeInHoldMode) {
						currentTouch.HasBeenHeld = true;

						mHoldTouches.Add(-1);
					}
				}

				mTouchTouches.Add(-1);
			}

			if (Input.GetMouseButtonUp(0)) {
				m_OnMouseTouch = true;

				if (!currentTouch.HasBeenDragged && !currentTouch.HasBeenHeld) {
					mTapReleasedTouches.Add(-1);
				}

				mTouchUpTouches.Add(-1);
				// The pointer data is reset on the next frame, so up and tap handlers still read it.
			}

			currentTouch.IsOverUI = isOverUI;
			// DeltaPosition is updated every frame, pressed or not, and is zero on the press
			// frame.
			currentTouch.DeltaPosition = Input.mousePosition - (Vector3) mPreviousMousePosition;
			currentTouch.CurrentPosition = Input.mousePosition;
			currentTouch.TouchedGameObjects = FindTouchedGameObjects(Input.mousePosition);

			mPreviousMousePosition = Input.mousePosition;
		}
	}
}
