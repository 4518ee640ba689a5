// A small replacement for the ZenFulcrum track asset's cart, written for this project: only the members the
// project calls, plus what moving a cart along a track needs.
using System.Collections;
using TMPro;
using UnityEngine;

namespace ZenFulcrum.Track {
	/**
	Rides its track while the player plays: gravity along the slope, and the track's acceleration and brakes,
	in CoasterDirection. In the race (NORMAL) the rider accelerates and brakes within the cart's stats, and
	IsOverBoosting pushes it past them. It is thrown off the track at a FallOffTrack end, or in the race when
	the lateral force passes MaxForceX or the vertical one falls below MaxForceY (in g, beside gravity).
	 */
	public class TrackCart : MonoBehaviour {
		const float Gravity = 9.81f;

		public Track CurrentTrack;
		public CoasterType CoasterMode = CoasterType.CASUAL;
		public float CoasterDirection = 1;
		public float RotationFactor = 17.5f;

		public float MaxForceX = 0.75f;
		public float MaxForceY = -0.75f;
		public float MaxAccelerationForce = 30f;
		public float MaxDesaccelerationForce = 30f;
		public float MinSecsOfAcceleration = 10f;
		public float MinSecsOfDesacceleration = 10f;
		public float MaxTargetSpeed = 60f;

		public TextMeshPro SpeedHUD;
		[HideInInspector] public float StartTime;
		[HideInInspector] public bool IsOverBoosting;
		[HideInInspector] public bool IsOutOffTrack;
		[HideInInspector] public bool IsTeleporting;
		[HideInInspector] public bool AlreadyOnScore;

		float distance;
		float speed;
		Vector3 velocity;

		public bool IsRemovedFromTrack {
			get { return IsOutOffTrack || CurrentTrack == null; }
		}

		/** Seconds since StartTime. */
		public float TotalTimeOfGame {
			get { return Time.time - StartTime; }
		}

		public Vector3 GetVelocity() {
			return velocity;
		}

		public Vector3 GetVelocityOnTrack() {
			return IsRemovedFromTrack ? Vector3.zero : velocity;
		}

		/** Stands the cart still on the track point nearest to position. */
		public void Teleport(Vector3 position) {
			float nearest = float.MaxValue;
			foreach (Track track in FindObjectsOfType<Track>()) {
				float sqrDistance;
				float along = track.GetNearestDistance(position, out sqrDistance);
				if (sqrDistance < nearest) {
					nearest = sqrDistance;
					CurrentTrack = track;
					distance = along;
				}
			}
			speed = 0;
			velocity = Vector3.zero;
			IsOutOffTrack = false;
			IsTeleporting = true;
			if (CurrentTrack != null) {
				transform.position = CurrentTrack.GetPoint(distance);
				transform.rotation = Orientation();
			}
		}

		/** Once: after the delay the player shows the score (won or lost) and the ride stops. */
		public void ChangeToScoreEvent(bool won, float totalTime = 0, float delay = 0) {
			if (AlreadyOnScore) return;
			AlreadyOnScore = true;
			StartCoroutine(ScoreEvent(won, totalTime, delay));
		}

		IEnumerator ScoreEvent(bool won, float totalTime, float delay) {
			yield return new WaitForSeconds(delay);
			Player player = IController<PlayerStarter>.Instance.Player;
			player.ShowScore(won, totalTime);
			player.Playing = false;
		}

		void Update() {
			if (SpeedHUD) SpeedHUD.text = Mathf.RoundToInt(velocity.magnitude * 3.6f).ToString();
		}

		void FixedUpdate() {
			IsTeleporting = false;
			if (IController<PlayerStarter>.Instance == null || !IController<PlayerStarter>.Instance.Player.Playing) return;

			float dt = Time.fixedDeltaTime;
			if (IsOutOffTrack) {
				velocity += Vector3.down * Gravity * dt;
				transform.position += velocity * dt;
				return;
			}
			if (CurrentTrack == null) return;

			Vector3 direction = CurrentTrack.GetDirection(distance);
			float heading = CoasterDirection >= 0 ? 1 : -1;
			float acceleration = -Gravity * direction.y + Push(CurrentTrack.acceleration, heading, dt) + Brake(CurrentTrack.brakes, dt);
			if (CoasterMode == CoasterType.NORMAL) acceleration += RiderInput(heading, dt);
			if (IsOverBoosting && speed * heading < MaxTargetSpeed * 1.5f) acceleration += heading * MaxAccelerationForce;

			speed += acceleration * dt;
			distance += speed * dt;
			float length = CurrentTrack.Length;
			if (distance > length && CurrentTrack.NextTrack != null) {
				distance -= length;
				CurrentTrack = CurrentTrack.NextTrack;
			} else if (distance > length || distance < 0) {
				if (CurrentTrack.outOfTrack == Track.EndOfLineBehavior.FallOffTrack) {
					ThrowOff();
					return;
				}
				distance = Mathf.Clamp(distance, 0, length);
				speed = 0;
			}

			velocity = CurrentTrack.GetDirection(distance) * speed;
			if (CoasterMode == CoasterType.NORMAL && TooStrongForces()) {
				ThrowOff();
				return;
			}
			transform.position = CurrentTrack.GetPoint(distance);
			transform.rotation = Quaternion.Slerp(transform.rotation, Orientation(), RotationFactor * dt);
		}

		float Push(Track.SpeedAndForce force, float heading, float dt) {
			float along = speed * heading;
			if (!force.ActsOn(speed) || along >= force.targetSpeed) return 0;
			return heading * Mathf.Min(force.maxForce, (force.targetSpeed - along) / dt);
		}

		float Brake(Track.SpeedAndForce force, float dt) {
			float excess = Mathf.Abs(speed) - force.targetSpeed;
			if (!force.ActsOn(speed) || excess <= 0) return 0;
			return -Mathf.Sign(speed) * Mathf.Min(force.maxForce, excess / dt);
		}

		/** The rider reaches MaxTargetSpeed in MinSecsOfAcceleration at best, and stops in MinSecsOfDesacceleration. */
		float RiderInput(float heading, float dt) {
			Player player = IController<PlayerStarter>.Instance.Player;
			float along = speed * heading;
			if (player.AccelerateInput && along < MaxTargetSpeed) {
				return heading * Mathf.Min(MaxAccelerationForce, MaxTargetSpeed / MinSecsOfAcceleration);
			}
			if (player.BrakeInput && along > 0) {
				return -heading * Mathf.Min(MaxDesaccelerationForce, MaxTargetSpeed / MinSecsOfDesacceleration, along / dt);
			}
			return 0;
		}

		bool TooStrongForces() {
			Vector3 direction = CurrentTrack.GetDirection(distance);
			Vector3 up = (Vector3.up - direction * direction.y).normalized;
			Vector3 right = Vector3.Cross(up, direction);
			Vector3 centripetal = CurrentTrack.GetCurvature(distance) * speed * speed;
			return Mathf.Abs(Vector3.Dot(centripetal, right)) / Gravity > MaxForceX || Vector3.Dot(centripetal, up) / Gravity < MaxForceY;
		}

		void ThrowOff() {
			IsOutOffTrack = true;
			Debug.Log("[TRACK] Cart thrown off the track at " + transform.position);
		}

		Quaternion Orientation() {
			return Quaternion.LookRotation(CurrentTrack.GetDirection(distance) * (CoasterDirection >= 0 ? 1 : -1), Vector3.up);
		}
	}
}
