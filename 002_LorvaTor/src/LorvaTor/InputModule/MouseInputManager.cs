/*
 * Mouse-only input manager. The left button is tracked as finger id -1 and fills the same
 * per-frame lists that touches use, and the scroll wheel stands in for pinch. Drag and hold flags
 * on the shared record stay set until the next press resets them.
 */
using UnityEngine;

namespace LorvaTor.InputModule {
	public class MouseInputManager : InputManager {
		private Vector2 mPreviousMousePosition;

		/// <summary>
		/// Factor of the scroll wheel when used.
		/// </summary>
		public float scrollWheelFactor = 1;

		protected override void AnalyseInputs() {
			if (!touches.ContainsKey(-1)) {
				touches[-1] = new InputData();
			}

			InputData currentTouch = touches[-1];
			bool isOverUI = IsTouchOverUI(Input.mousePosition);

			if (Input.GetMouseButtonDown(0)) {
				m_OnMouseTouch = true;
				currentTouch.Reset();

				mTouchDownTouches.Add(-1);

				mPreviousMousePosition = Input.mousePosition;

				currentTouch.StartPosition = currentTouch.CurrentPosition = Input.mousePosition;
				currentTouch.HasStartedOverUI = isOverUI;
			}

			if (Input.GetMouseButton(0)) {
				m_OnMouseTouch = true;
				currentTouch.TouchDuration += Time.deltaTime;

				// Any movement since the previous frame starts a drag. The HasBeenDragged check
				// keeps the button in the drag list until release, even after it stops moving.
				if (Vector2.Distance(mPreviousMousePosition, Input.mousePosition) != 0 || currentTouch.HasBeenDragged) {
					currentTouch.TouchDragDuration += Time.deltaTime;
					currentTouch.HasBeenDragged = true;

					mDragTouches.Add(-1);
				}

				// Hold time builds only before any drag. Once it reaches TimeToBeInHoldMode the
				// press counts as held, and its later release is not a tap.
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
			currentTouch.DeltaPosition = Input.mousePosition - (Vector3)mPreviousMousePosition;
			currentTouch.CurrentPosition = Input.mousePosition;
			currentTouch.TouchedGameObjects = FindTouchedGameObjects(Input.mousePosition);

			mPreviousMousePosition = Input.mousePosition;
		}

		/// <summary>
		/// PinchDelta is zero unless the wheel moved. DraggingDirection also stays zero here,
		/// because Update zeroes mDragVector and nothing in this class adds to it.
		/// </summary>
		protected override void AnalysePinch() {
			PinchDelta = 0;

			float scrollDelta = Input.GetAxis("Mouse ScrollWheel");

			if (scrollDelta != 0) {
				PinchDelta = scrollDelta * scrollWheelFactor;
			} 
		}
	}
}
