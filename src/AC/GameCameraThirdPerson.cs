using UnityEngine;

namespace AC
{
	/**
	 * A GameCamera for third-person games.
	 * The camera is attached to a target, typically standing behind it slightly above the point of pivot.
	 * The camera's inspector values dictate its offset relative to the target, and the target's height, as well as
	 * how its horizontal and vertical rotation can be controlled and limited.
	 */
	public class GameCameraThirdPerson : _Camera
	{

		/**
		 * The method by which the camera's horizontal rotation is locked (Free, Locked, or Limited).
		 * The 'Limited' option restricts rotation to 'maximumHorizontal' degrees in either direction.
		 */
		public RotationLock horizontalLock;
		/** The method by which the camera's vertical rotation is locked (Free, Locked, or Limited) */
		public RotationLock verticalLock = RotationLock.Locked;
		/** The vertical distance between the target and the point of pivot */
		public float targetHeight = 2f;
		/** The horizontal offset of the point of pivot from the target */
		public float targetOffset;
		/** If True, the camera will rotate with the target if horizontalLock = RotationLock.Locked */
		public bool followTargetRotationOnYAxis;
		/** The additional rotation in degrees that the camera has relative to the target if followTargetRotationOnYAxis = True */
		public float targetHeadingOffset;
		/** If True, collision detection will be used to move the camera closer to the target when the view is obscured */
		public bool isUsingCollision = true;
		/** The extra distance the camera is moved past any surface that is hit by collision detection */
		public float minCollisionDistance;
		/** The distance the camera keeps from the point of pivot */
		public float distance = 2f;
		/** If True, the mouse scroll wheel can be used to change the camera's distance */
		public bool isUsingScrollWheelZoom;
		/** The Camera's minimum distance from the point of pivot, if isUsingScrollWheelZoom = True */
		public float pivotDistanceMinimum = 1f;
		/** The Camera's maximum distance from the point of pivot, if isUsingScrollWheelZoom = True */
		public float pivotDistanceMaximum = 3f;
		/** The acceleration of horizontal rotation and zooming, and the speed at which the camera follows the target's rotation */
		public float rotateSmoothing = 5f;
		/** The Input axis that controls horizontal rotational movement */
		public string inputHorizontalAxisName = string.Empty;
		/** The Input axis that controls vertical rotational movement */
		public string inputVerticalAxisName = string.Empty;
		/** If True, positive horizontal input increases the camera's horizontal rotation, otherwise it decreases it */
		public bool isOnLeft;
		/** The maximum horizontal rotation allowed in either direction if horizontalLock = RotationLock.Limited */
		public float maximumHorizontal = 40f;
		/** If True, positive vertical input increases the camera's vertical rotation, otherwise it decreases it */
		public bool isOnTop;
		/** The maximum vertical rotation allowed in either direction if verticalLock = RotationLock.Limited, and the fixed vertical rotation if verticalLock = RotationLock.Locked */
		public float minimumVertical = 40.0f;
		/** The deceleration of horizontal rotation when there is no horizontal input */
		public float shiftMovementOnXZPlane = 5f;
		/** The maximum speed of vertical rotation */
		public float maximumVertical = 3f;
		/** The acceleration of vertical rotation */
		public float smoothMaxMoveSpeed = 20f;
		/** The deceleration of vertical rotation when there is no vertical input */
		public float constrainAngle = 20f;
		/** If True, rotation input is only read while the cursor is locked */
		public bool allowCameraRotationDuringRotationLockDrag;
		/** If True, ResetRotation will restore the camera's initial horizontal rotation if horizontalLock is not RotationLock.Locked */
		public bool allowCameraHorizontalRotationDuringRotationLockDrag;
		/** If True, ResetRotation will restore the camera's initial vertical rotation if verticalLock is not RotationLock.Locked */
		public bool allowCameraRotationDuringMovementLockDrag;
		/** The maximum speed of horizontal rotation, which also caps the zoom speed */
		public float maxShiftSpeed = 5f;

		private float currentOffset;
		private float zoomVelocity;

		private float horizontalAxisVelocity;
		private float verticalAxisVelocity;

		private float rollRotation;
		private float horizontalRotation;
		private float verticalRotation;
		private float horizontalRotation_Origin;
		private float verticalRotation_Origin;
		private Vector3 newTargetPosition;
		private Vector3 newPosition;
		private Quaternion newRotation;

		private bool forceHorizontalRotation;
		private bool forceVerticalRotation;

		private float forceSpeed;
		private float rotateTowardsAngle;
		private float rotateTowardsPitch;
		private float forceTowardStartTime;
		private MoveMethod forceMoveMethod;
		private AnimationCurve forceCurve;

		protected override void Awake ()
		{
			base.Awake ();
			// The origin angles are taken in Awake, before Start and any input, so ResetRotation
			// can restore the scene-authored orientation.
			verticalRotation_Origin = transform.eulerAngles.x;
			horizontalRotation_Origin = transform.eulerAngles.y;
			forceHorizontalRotation = forceVerticalRotation = false;
		}


		private void Start ()
		{
			ResetTarget ();

			Vector3 forward = transform.eulerAngles;
			horizontalRotation = forward.y;
			// The roll is captured once and reused in every rotation that gets built.
			rollRotation = forward.z;

			UpdateTargets ();
			// Snapping puts the camera straight into place on the first frame instead of easing
			// from its scene position.
			SnapMovement ();
		}


		/**
		 * Resets the initial rotation of the camera
		 */
		public void ResetRotation ()
		{
			// Each axis is restored only when it is not Locked and its flag is set.
			if (verticalLock != RotationLock.Locked && allowCameraRotationDuringMovementLockDrag)
			{
				verticalRotation = verticalRotation_Origin;
			}
			if (horizontalLock != RotationLock.Locked && allowCameraHorizontalRotationDuringRotationLockDrag)
			{
				horizontalRotation = horizontalRotation_Origin;
			}

			// Any forced rotation in progress is cancelled.
			forceHorizontalRotation = forceVerticalRotation = false;
		}


		private void DetectCollisions ()
		{
			if (isUsingCollision && target != null)
			{
				RaycastHit hit = new RaycastHit ();
				if (Physics.Linecast (target.position + new Vector3 (0f, targetHeight, 0f), newPosition, out hit))
				{
					// The camera is pulled toward the pivot by the stretch between the hit point
					// and the desired position, plus minCollisionDistance. For example, if the
					// desired spot is 3 units behind the pivot and the line hits at 1 unit, the
					// offset is 2 + minCollisionDistance.
					currentOffset = (newPosition - hit.point).magnitude + minCollisionDistance;
				}
				else
				{
					// With nothing in the way, the camera returns to the full distance.
					currentOffset = 0f;
				}
			}
		}


		private void FixedUpdate ()
		{
			UpdateTargets ();
			DetectCollisions ();

			// The blend factor is deltaTime * 10, so with a 0.02 s fixed step each tick covers 20%
			// of the remaining gap. The camera never snaps here; only SnapMovement does.
			transform.rotation = Quaternion.Lerp (transform.rotation, newRotation, Time.deltaTime * 10f);
			// The pull-in runs along the line from newPosition back toward newTargetPosition, so
			// the camera always stays on the pivot-to-camera line.
			transform.position = Vector3.Lerp (transform.position, newPosition - (newPosition - newTargetPosition).normalized * currentOffset, Time.deltaTime * 10f);
		}


		private void UpdateTargets ()
		{
			// Without a target, newRotation and newPosition keep their last values, and
			// FixedUpdate keeps easing toward them.
			if (!target)
			{
				return;
			}
			
			if (forceHorizontalRotation || forceVerticalRotation)
			{
				// Once forceSpeed seconds have passed, the flags are cleared without setting the
				// rotation to the target value. The final angle is whatever the last blended step
				// reached.
				if (Time.time > forceTowardStartTime + forceSpeed)
				{
					forceHorizontalRotation = forceVerticalRotation = false;
				}
				else
				{
					if (forceHorizontalRotation)
					{
						// Each frame blends from the current value, not from the start value,
						// using the eased fraction of elapsed time. The fraction reaches 1 at the
						// end of the move. forceHorizontalRotation drives the yaw
						// (horizontalRotation) toward rotateTowardsAngle.
						horizontalRotation = Mathf.Lerp (horizontalRotation, rotateTowardsAngle, AdvGame.Interpolate (forceTowardStartTime, forceSpeed, forceMoveMethod, forceCurve));
					}
					
					if (forceVerticalRotation)
					{
						// forceVerticalRotation drives the pitch (verticalRotation) toward
						// rotateTowardsPitch.
						verticalRotation = Mathf.Lerp (verticalRotation, rotateTowardsPitch, AdvGame.Interpolate (forceTowardStartTime, forceSpeed, forceMoveMethod, forceCurve));
					}
				}
			}
			else if (KickStarter.stateHandler == null || KickStarter.stateHandler.gameState == GameState.Normal)
			{
				// Zoom is skipped unless the range is non-empty. When the minimum equals the
				// maximum, the distance stays where it is.
				if (isUsingScrollWheelZoom && pivotDistanceMinimum < pivotDistanceMaximum)
				{
					if (Input.GetAxis ("Mouse ScrollWheel") < 0f)
					{
						// Scrolling down moves the camera out. The speed target is capped by the
						// room left before pivotDistanceMaximum, so it eases off near the limit.
						// With the default rotateSmoothing of 5, the blend factor is 1 *
						// deltaTime.
						zoomVelocity = Mathf.Lerp (zoomVelocity, Mathf.Min (maxShiftSpeed, pivotDistanceMaximum - distance), rotateSmoothing / 5 * Time.deltaTime);
					}
					else if (Input.GetAxis ("Mouse ScrollWheel") > 0f)
					{
						zoomVelocity = Mathf.Lerp (zoomVelocity, -Mathf.Min (maxShiftSpeed, distance - pivotDistanceMinimum), rotateSmoothing / 5 * Time.deltaTime);
					}
					else
					{
						// With no scroll, the velocity decays with the full rotateSmoothing, five
						// times faster than it builds up.
						zoomVelocity = Mathf.Lerp (zoomVelocity, 0f, rotateSmoothing * Time.deltaTime);
					}
					distance += zoomVelocity;
					// The clamp keeps distance in range even when the accumulated velocity
					// overshoots.
					distance = Mathf.Clamp (distance, pivotDistanceMinimum, pivotDistanceMaximum);
				}

				// Input is read while the cursor is locked, or at any time when
				// allowCameraRotationDuringRotationLockDrag is false.
				if (KickStarter.playerInput.cursorIsLocked || !allowCameraRotationDuringRotationLockDrag)
				{
					if (!isDragControlled)
					{
						inputVector = new Vector2 (KickStarter.playerInput.InputGetAxis (inputHorizontalAxisName), KickStarter.playerInput.InputGetAxis (inputVerticalAxisName));
					}
					else
					{
						if (KickStarter.playerInput.GetDragState () == DragState._Camera)
						{
							inputVector = KickStarter.playerInput.GetDragVector ();
						}
						else inputVector = Vector2.zero;
					}

					if (horizontalLock != RotationLock.Locked)
					{
						if (inputVector.x > 0f)
						{
							// Scaling the blend by the axis value makes a partial stick deflection
							// accelerate more slowly.
							horizontalAxisVelocity = Mathf.Lerp (horizontalAxisVelocity, maxShiftSpeed, rotateSmoothing * Time.deltaTime * inputVector.x);
						}
						else if (inputVector.x < 0f)
						{
							horizontalAxisVelocity = Mathf.Lerp (horizontalAxisVelocity, -maxShiftSpeed, rotateSmoothing * Time.deltaTime * -inputVector.x);
						}
						else
						{
							horizontalAxisVelocity = Mathf.Lerp (horizontalAxisVelocity, 0f, shiftMovementOnXZPlane * Time.deltaTime);
						}

						if (horizontalLock == RotationLock.Limited)
						{
							if (isOnLeft && horizontalAxisVelocity > 0f || !isOnLeft && horizontalAxisVelocity < 0f)
							{
								// This is a soft stop within 5 degrees of the limit, where
								// velocity is scaled by the room left. For example, with
								// maximumHorizontal 40 and rotation 38, the velocity is multiplied
								// by 0.4. Past the limit the factor turns negative.
								if ((maximumHorizontal - horizontalRotation) < 5f)
								{
									horizontalAxisVelocity *= (maximumHorizontal - horizontalRotation) / 5f;
								}
							}
							else if (isOnLeft && horizontalAxisVelocity < 0f || !isOnLeft && horizontalAxisVelocity > 0f)
							{
								if ((maximumHorizontal + horizontalRotation) < 5f)
								{
									horizontalAxisVelocity *= (maximumHorizontal + horizontalRotation) / 5f;
								}
							}					
						}

						if (isOnLeft)
						{
							horizontalRotation += horizontalAxisVelocity;
						}
						else
						{
							horizontalRotation -= horizontalAxisVelocity;
						}

						if (horizontalLock == RotationLock.Limited)
						{
							// A hard clamp follows the soft stop, so the rotation never leaves
							// [-maximumHorizontal, maximumHorizontal].
							horizontalRotation = Mathf.Clamp (horizontalRotation, -maximumHorizontal, maximumHorizontal);
						}
					}
					else if (followTargetRotationOnYAxis)
					{
						// LerpAngle wraps across 0/360, so following the target does not spin the
						// long way round.
						horizontalRotation = Mathf.LerpAngle (horizontalRotation, target.eulerAngles.y + targetHeadingOffset, rotateSmoothing * Time.deltaTime);
					}

					if (verticalLock != RotationLock.Locked)
					{
						if (inputVector.y > 0f)
						{
							verticalAxisVelocity = Mathf.Lerp (verticalAxisVelocity, maximumVertical, smoothMaxMoveSpeed * Time.deltaTime * inputVector.y);
						}
						else if (inputVector.y < 0f)
						{
							verticalAxisVelocity = Mathf.Lerp (verticalAxisVelocity, -maximumVertical, smoothMaxMoveSpeed * Time.deltaTime * -inputVector.y);
						}
						else
						{
							verticalAxisVelocity = Mathf.Lerp (verticalAxisVelocity, 0f, constrainAngle * Time.deltaTime);
						}

						if (verticalLock == RotationLock.Limited)
						{
							if (isOnTop && verticalAxisVelocity > 0f || !isOnTop && verticalAxisVelocity < 0f)
							{
								// This is the same 5-degree soft stop as the horizontal one, with
								// minimumVertical as the bound.
								if ((minimumVertical - verticalRotation) < 5f)
								{
									verticalAxisVelocity *= (minimumVertical - verticalRotation) / 5f;
								}
							}
							else if (isOnTop && verticalAxisVelocity < 0f || !isOnTop && verticalAxisVelocity > 0f)
							{
								if ((minimumVertical + verticalRotation) < 5f)
								{
									verticalAxisVelocity *= (minimumVertical + verticalRotation) / 5f;
								}
							}								
						}

						if (isOnTop)
						{
							verticalRotation += verticalAxisVelocity;
						}
						else
						{
							verticalRotation -= verticalAxisVelocity;
						}

						if (verticalLock == RotationLock.Limited)
						{
							verticalRotation = Mathf.Clamp (verticalRotation, -minimumVertical, minimumVertical);
						}
					}
				}

				if (verticalLock == RotationLock.Locked)
				{
					// In Locked mode the pitch is forced to minimumVertical on every frame in the
					// Normal state. Any earlier pitch change is overwritten.
					verticalRotation = minimumVertical;
				}
			}

			float horizRot = horizontalRotation;
			float vertRot = verticalRotation;

			// For a target other than the player, the unlocked axes are relative to the target's
			// own yaw and pitch. Locked axes stay in world space.
			if (!targetIsPlayer)
			{
				if (horizontalLock != RotationLock.Locked)
				{
					horizRot += target.eulerAngles.y;
				}
				if (verticalLock != RotationLock.Locked)
				{
					vertRot += target.eulerAngles.x;
				}
			}

			Quaternion rotation = Quaternion.Euler (vertRot, horizRot, rollRotation);
			newRotation = rotation;

			// The pivot sits targetHeight above the target and targetOffset along the camera's
			// right vector, so the offset turns with the camera.
			newTargetPosition = target.position + (Vector3.up * targetHeight) + (rotation * Vector3.right * targetOffset);
			// The desired camera position lies distance units behind the pivot along the camera's
			// forward direction.
			newPosition = newTargetPosition - (rotation * Vector3.forward * distance);
		}


		private void SnapMovement ()
		{
			transform.rotation = newRotation;
			transform.position = newPosition;
		}


		/**
		 * Forces the camera to move towards a particular rotation, either instantly or over time.
		 * - 'moveSpeed' is measured in seconds
		 */
		public void ForceRotation (bool _forceHorizontalRotation, float _horizontalRotation, bool _forceVerticalRotation, float _verticalRotation, float moveSpeed = 0f, MoveMethod moveMethod = MoveMethod.Linear, AnimationCurve customAnimationCurve = null)
		{
			// A new call always cancels any forced rotation in progress, even one for a different
			// axis.
			forceHorizontalRotation = false;
			forceVerticalRotation = false;
			if (_forceHorizontalRotation || _forceVerticalRotation)
			{
				// A zero or negative moveSpeed applies the angles at once, and the flags stay
				// cleared.
				if (moveSpeed > 0f)
				{
					forceHorizontalRotation = _forceHorizontalRotation;
					forceVerticalRotation = _forceVerticalRotation;
					// The "horizontal" argument is stored as the yaw target and the "vertical"
					// argument as the pitch target, matching UpdateTargets.
					rotateTowardsAngle = _horizontalRotation;
					rotateTowardsPitch = _verticalRotation;
					forceMoveMethod = moveMethod;
					forceSpeed = moveSpeed;
					// Timing starts from Time.time at this call, and the move lasts moveSpeed
					// seconds.
					forceTowardStartTime = Time.time;
					forceCurve = customAnimationCurve;
				}
				else
				{
					if (_forceHorizontalRotation)
					{
						horizontalRotation = _horizontalRotation;
					}
					if (_forceVerticalRotation)
					{
						verticalRotation = _verticalRotation;
					}
				}
			}
		}
		
	}

}
