/*
 * Touch-only input manager. Each frame it walks Input.touches, keeps one persistent InputData per
 * finger id, and sorts fingers into the down, up, tap, hold, drag and touch lists by their phase
 * and history. AnalysePinch then adds the dragged fingers' movement to the drag vector and
 * compares the summed finger-to-finger distance with last frame's to get a pinch delta.
 */
using UnityEngine;

namespace LorvaTor.InputModule {
	public class TouchInputManager : InputManager {
		protected override void AnalyseInputs() {
			foreach (Touch touch in Input.touches) {
				int fingerId = touch.fingerId;
				TouchPhase phase = touch.phase;

				if (!touches.ContainsKey(fingerId)) {
					touches[fingerId] = new InputData();
				}

				bool isOverUI = IsTouchOverUI(touch.position);

				InputData currentTouch = touches[fingerId];

				if (touch.phase == TouchPhase.Began) {
					currentTouch.Reset();

					mTouchDownTouches.Add(fingerId);

					touches[fingerId].StartPosition = touches[fingerId].CurrentPosition = touch.position;
					touches[fingerId].TouchID = fingerId;
					touches[fingerId].HasStartedOverUI = isOverUI;
				} else {
					currentTouch.TouchDuration += Time.deltaTime;

					// Stationary frames after any movement still count as drag, so a finger that
					// pauses keeps dragging until it lifts.
					if (phase == TouchPhase.Moved || (phase == TouchPhase.Stationary && currentTouch.HasBeenDragged)) {
						currentTouch.TouchDragDuration += Time.deltaTime;
						currentTouch.HasBeenDragged = true;

						mDragTouches.Add(fingerId);

						touches[fingerId].DeltaPosition = touch.position - touches[fingerId].CurrentPosition;
					} else {
						currentTouch.TouchDragDuration = 0;

						touches[fingerId].DeltaPosition = Vector2.zero;
					}

					if (phase == TouchPhase.Stationary && !currentTouch.HasBeenDragged) {
						currentTouch.TouchHoldDuration += Time.deltaTime;

						if (currentTouch.TouchHoldDuration >= TimeToBeInHoldMode) {
							currentTouch.HasBeenHeld = true;

							mHoldTouches.Add(fingerId);
						}
					} else {
						currentTouch.TouchHoldDuration = 0;
					}

					// Ended or Canceled puts the finger in touch up, and also in tap if it was
					// never dragged or held. The base class resets its record on the next frame.
					if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) {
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

		protected override void AnalysePinch() {
			PinchDelta = 0;

			if (mDragTouches.Count > 0) {
				float distance = 0;

				for (int i = 0; i < mDragTouches.Count; i++) {
					int currentId = mDragTouches[i];

					InputData currentTouch = this[currentId];

					// Pairs form a ring: with three fingers A, B, C the distance sums AB, BC and
					// CA; with two fingers the single gap is counted twice.
					int nextId = mDragTouches[(i + 1) % mDragTouches.Count];
					InputData nextTouch = this[nextId];

					if (currentId != -1) {
						mDragVector += currentTouch.Touch.deltaPosition;
					}

					if (currentId != -1 && nextId != -1) {
						distance += Vector2.Distance(currentTouch.Touch.position, nextTouch.Touch.position);
					}
				}

				PinchDelta = distance - mPreviousPinchDistance;
				mPreviousPinchDistance = distance;

				// A change in the number of dragging fingers since last frame zeroes the delta,
				// but the new distance is still recorded.
				if (mCurrentDraggingCount != mDragTouches.Count) {
					PinchDelta = 0;
				}
			}
		}
	}
}
