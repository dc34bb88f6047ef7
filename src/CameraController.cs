/*
 * Drives a three-level camera rig each LateUpdate: mAnchor is moved and yawed, mAngle sets the
 * pitch, and mCameraTransform sets the distance. In Background mode the rig eases to a fixed pose
 * while the anchor turns slowly. In Inspect mode, touch or pointer drags are turned into
 * screen-fraction moves and smoothed into a velocity that coasts after release. That movement then
 * either orbits and zooms freely, or pans the anchor within bounds set by two marker transforms.
 * The static API goes through the single instance stored in Awake, so Awake must run before any
 * static call.
 */
using UnityEngine;

namespace dratetia
{
	public class CameraController : MonoBehaviour
	{
		/// <summary>
		/// Pose the rig eases toward in Background mode, and the slow yaw speed in degrees per
		/// second.
		/// </summary>
		[Header("Background Mode")]
		[SerializeField] float mBackgroundAngle = 20f;
		[SerializeField] Vector3 mBackgroundCameraPosition = new Vector3(0f, 1f, -17f);
		[SerializeField] float mRotationSpeed = 10f;
		
		[Header("Inspect Mode - Free")]
		[SerializeField] float mFreeRotationSpeed = 360f;
		[SerializeField] Vector3 mFreeMinDistance = new Vector3(0f, 1f, -5f);
		[SerializeField] float mFreeMinAngle = 0f;
		[SerializeField] float mFreeMaxAngle = 20f;
		[SerializeField] Vector3 mFreeMaxDistance = new Vector3(0f, 1f, -17f);
		
		/// <summary>
		/// Locked-mode pitch, base camera offset (its z is replaced by the zoom lerp) and the
		/// vertical pan range above the front marker.
		/// </summary>
		[SerializeField] float mLockedAngle = 5f;
		[SerializeField] Vector3 mLockedCameraDistance = new Vector3(0f, 1f, -8f);
		[SerializeField] float mLockedHeight = 3f;
		[Header("Inspect Mode - Locked")]
		[SerializeField] Transform mLockedFront;
		[SerializeField] Transform mLockedBack;
		[SerializeField] float mLockedMinZoom = -15f;
		[SerializeField] float mLockedMaxZoom = -4f;
		
		public enum Mode
		{
			Background,
			Inspect,
		}
		
		public enum InspectControlMode
		{
			Locked,
			Free,
		}
		
		[SerializeField] Transform mAnchor;
		[SerializeField] Transform mAngle;
		[SerializeField] Transform mCameraTransform;
		[SerializeField] Camera mCamera;
		
		Mode mMode;
		
		Vector3 mAnchorBasePosition;
		
		bool mFreezeInput;
		
		Vector2 mPrevInputPosition;
		bool mPrevHasInput;
		
		/// <summary>
		/// Smoothed drag speed in screen fractions per second, and the SmoothDamp state used to
		/// slow it after release.
		/// </summary>
		Vector2 mInspectVelocity;
		Vector2 mInspectDecelleration;
		
		/// <summary>
		/// Zoom values in the range 0..1; the free one is driven by vertical drag, the locked one
		/// by Zoom and pinch.
		/// </summary>
		float mFreeZoomValue;
		
		/// <summary>
		/// When true, the locked view faces the cargo from the 180° side.
		/// </summary>
		bool mLockedSide;
		float mLockedZoomValue;
		
		public static InspectControlMode InspectMode { get; private set; }
		public static Camera Cam { get { return Instance.mCamera; } }
		
		static CameraController Instance;
		
		void Awake()
		{
			Instance = this;
			mAnchorBasePosition = mAnchor.localPosition;
		}
		
		public static void SetMode(Mode mode)
		{
			Instance.LSetMode(mode);
			// Clearing the freeze here means a mode change always gives input back to the player.
			Instance.mFreezeInput = false;
		}
		
		public static void SetControlMode(InspectControlMode mode)
		{
			InspectMode = mode;
		}
		
		public static void FlipLockedSide()
		{
			Instance.mLockedSide = !Instance.mLockedSide;
		}
		
		/// <summary>
		/// Zeroing the velocity stops any coasting, so the view does not drift while frozen or jump
		/// when input returns.
		/// </summary>
		public static void FreezeInput(bool state)
		{
			Instance.mFreezeInput = state;
			if (Instance.mFreezeInput)
			{
				Instance.mInspectVelocity = Vector2.zero;
			}
		}
		
		/// <summary>
		/// Only the locked zoom is changed, and it is clamped to 0..1; for example 0.6 + 0.5 gives
		/// 1.
		/// </summary>
		public static void Zoom(float zoom)
		{
			Instance.mLockedZoomValue = Mathf.Clamp01(Instance.mLockedZoomValue + zoom);
		}
		
		/// <summary>
		/// Entering Inspect resets the view: free zoom 0 (farthest distance, max angle), locked
		/// zoom 0.6 (z = Lerp(-15, -4, 0.6) = -8.4 with the defaults), and Locked control.
		/// </summary>
		void LSetMode(Mode mode)
		{
			mMode = mode;
			if (mMode == Mode.Inspect)
			{
				mFreeZoomValue = 0f;
				mLockedZoomValue = 0.6f;
				InspectMode = InspectControlMode.Locked;
			}
		}
		
		void LateUpdate()
		{
			switch(mMode)
			{
			case Mode.Background: UpdateBackgroundMode(); break;
			case Mode.Inspect: UpdateInspect(); break;
			}
		}
		
		void UpdateBackgroundMode()
		{
			// A per-frame lerp factor of deltaTime*4 gives exponential easing: at 60 fps each
			// frame covers about 6.7% of the remaining gap, and a frame of 0.25 s or longer snaps,
			// because Lerp and Slerp clamp t at 1.
			var lerpSpeed = Time.deltaTime * 4;
			mAngle.localRotation = Quaternion.Slerp(mAngle.localRotation, Quaternion.Euler(mBackgroundAngle, 0, 0), lerpSpeed);
			mCameraTransform.localPosition = Vector3.Lerp(mCameraTransform.localPosition, mBackgroundCameraPosition, lerpSpeed);
			mAnchor.localPosition = Vector3.Lerp(mAnchor.localPosition, mAnchorBasePosition, lerpSpeed);
			
			mAnchor.localEulerAngles += Vector3.up * -mRotationSpeed * Time.deltaTime;
		}
		
		void UpdateInspect()
		{
			if (mFreezeInput)
			{
				// Resetting this makes the first input after unfreezing start a new drag instead
				// of jumping from a stale position.
				mPrevHasInput = false;
				return;
			}
			
			// A two-finger pinch takes priority, and drag input is ignored for that frame.
			var pinch = UpdatePinchZoom();
			var hasInput = (!pinch) && InspectionInput.HasInput();
			var move = Vector2.zero;
			var inputPosition = InspectionInput.GetInput();
			
			if (InspectionInput.IsAnyInputOnUI())
			{
				hasInput = false;
			}
			
			// A press has just started: record its position and cancel any coasting, so the view
			// does not jump on the first frame.
			if (!mPrevHasInput && hasInput)
			{
				mPrevInputPosition = InspectionInput.GetInput();
				mInspectVelocity = Vector2.zero;
				mInspectDecelleration = Vector2.zero;
			}
			else if (mPrevHasInput && hasInput)
			{
				// The offset is divided by screen size to make drags independent of resolution.
				// The velocity is a moving average, 66% old and 34% new. Example: a 19.2 px move
				// on a 1920 px wide screen is 0.01; with a 0.02 s frame that is 0.5/s, so a
				// velocity of 0 becomes 0.17.
				var offset = inputPosition - mPrevInputPosition;
				mPrevInputPosition = inputPosition;
				
				move.x = offset.x / Screen.width;
				move.y = offset.y / Screen.height;
				
				mInspectVelocity *= 0.66f;
				mInspectVelocity += (move / Time.deltaTime) * 0.34f;
			}
			else if(!mPrevHasInput && !hasInput)
			{
				// After release the velocity eases to zero over about 0.2 s, and move keeps the
				// view coasting. On the release frame itself no branch matches, so move stays
				// zero.
				mInspectVelocity = Vector2.SmoothDamp(mInspectVelocity, Vector2.zero, ref mInspectDecelleration, 0.2f, 100f, Time.deltaTime);
				move = mInspectVelocity * Time.deltaTime;
			}
			
			if (InspectMode == InspectControlMode.Free)
			{
				InspectFreeMove(move);
			}
			else
			{
				InspectLockedMove(move);
			}
			
			mPrevHasInput = hasInput;
		}
		
		/// <summary>
		/// Compares the finger spread this frame with last frame's spread, rebuilt as position
		/// minus deltaPosition. Example: a spread growing from 100 to 200 px on a 1080 px tall
		/// screen gives zoom = -100 and Zoom(+0.093), moving the locked camera closer. Returns true
		/// so the caller drops drag input.
		/// </summary>
		bool UpdatePinchZoom()
		{
			if (Input.touchCount < 2 || InspectionInput.IsAnyInputOnUI()) return false;
			
			var t0 = Input.GetTouch(0);
			var t1 = Input.GetTouch(1);
			
			var pti0 = t0.position - t0.deltaPosition;
			var pti1 = t1.position - t1.deltaPosition;
			
			var prevTouchDeltaMag = (pti0 - pti1).magnitude;
			var touchDeltaMag = (t0.position - t1.position).magnitude;
			
			var zoom = prevTouchDeltaMag - touchDeltaMag;
			Zoom(-zoom / Screen.height);
			
			return true;
		}
		
		/// <summary>
		/// A drag across the full screen width yaws the anchor by mFreeRotationSpeed (360°).
		/// Vertical drag moves the zoom, where 0 means max angle and far distance and 1 means min
		/// angle and near distance.
		/// </summary>
		void InspectFreeMove(Vector2 move)
		{
			mAnchor.rotation *= Quaternion.Euler(0f, mFreeRotationSpeed * move.x, 0f);
			
			var lerpSpeed = Time.deltaTime * 4;
			mFreeZoomValue = Mathf.Clamp01(mFreeZoomValue + move.y);
			mAngle.localRotation = Quaternion.Slerp(mAngle.localRotation, Quaternion.Euler(Mathf.Lerp(mFreeMaxAngle, mFreeMinAngle, mFreeZoomValue), 0f, 0f), lerpSpeed);
			mCameraTransform.localPosition = Vector3.Lerp(mCameraTransform.localPosition, Vector3.Lerp(mFreeMaxDistance, mFreeMinDistance, mFreeZoomValue), lerpSpeed);
			mAnchor.localPosition = Vector3.Lerp(mAnchor.localPosition, mAnchorBasePosition, lerpSpeed);
		}
		
		void InspectLockedMove(Vector2 move)
		{
			var lerpSpeed = Time.deltaTime * 4;
			mAngle.localRotation = Quaternion.Slerp(mAngle.localRotation, Quaternion.Euler(mLockedAngle, 0, 0), lerpSpeed);
			// The anchor yaw eases to 0° or 180° depending on mLockedSide.
			mAnchor.localRotation = Quaternion.Slerp(mAnchor.localRotation, Quaternion.Euler(0f, mLockedSide ? 180f : 0f, 0), lerpSpeed);
			
			var distance = mLockedCameraDistance;
			distance.z = Mathf.Lerp(mLockedMinZoom, mLockedMaxZoom, mLockedZoomValue);
			mCameraTransform.localPosition = Vector3.Lerp(mCameraTransform.localPosition, distance, lerpSpeed);
			
			// The screen-fraction drag is scaled into world units. The x sign flips with the side,
			// x is clamped between the two markers in either order, and y is clamped from the
			// front marker's height to mLockedHeight above it.
			var worldMove = CalculateWorldMoveMultiplier();
			var moveScaled = Vector2.Scale(move, worldMove);
			var anchorPoint = mAnchor.localPosition;
			anchorPoint.x += moveScaled.x * (mLockedSide ? 1f : -1f);
			anchorPoint.x = Mathf.Clamp(anchorPoint.x, Mathf.Min(mLockedFront.localPosition.x, mLockedBack.localPosition.x), Mathf.Max(mLockedFront.localPosition.x, mLockedBack.localPosition.x));
			
			anchorPoint.y += -moveScaled.y;
			anchorPoint.y = Mathf.Clamp(anchorPoint.y, mLockedFront.localPosition.y, mLockedFront.localPosition.y + mLockedHeight);
			
			mAnchor.localPosition = anchorPoint;
		}
		
		/// <summary>
		/// Projects a point and points one world unit right and one unit up of it into viewport
		/// space, and inverts those distances. Example: if one unit spans 0.1 of the viewport, the
		/// multiplier is 10, so a 0.05 screen drag pans the anchor 0.5 units.
		/// </summary>
		Vector2 CalculateWorldMoveMultiplier()
		{
			var pos = mCameraTransform.position + mCameraTransform.localPosition;
			var centerPoint = mCamera.WorldToViewportPoint(pos);
			var rightPoint = mCamera.WorldToViewportPoint(pos + mCameraTransform.right);
			var upPoint = mCamera.WorldToViewportPoint(pos + mCameraTransform.up);
			
			var multiplier = Vector2.zero;
			
			multiplier.x = 1f / Vector3.Distance(centerPoint, rightPoint);
			multiplier.y = 1f / Vector3.Distance(centerPoint, upPoint);
			return multiplier;
		}
	}
}
