using UnityEngine;

namespace ZenFulcrum.Track {
	/**
	Makes this object pull toward the track cart (possibly smoothed).
	 */
	public class TrackCartFollow : MonoBehaviour {
		protected TrackCart cart;
		Transform cartTr, tr;
		float smoothFollow;

		public float minSmoothFollow = 0.1f;
		public float maxSmoothFollow = 0.75f;
		public float maxSpeed = 50;

		void Awake () {
			// Must run before Start detaches us, while the cart is still a parent.
			cart = GetComponentInParent<TrackCart>();
			cartTr = cart.transform;

			tr = transform;
		}

		void Start () {
			//Detach from parent so we can move independently.
			tr.parent = null;
		}

		void Update() {
			// A destroyed cart compares equal to null, so this object goes with it.
			if (cart != null) {
				FollowTrackCart();
			} else {
				Destroy(gameObject);
			}
		}

		void FollowTrackCart() {
			if (cart.CurrentTrack != null) {
				// Speed 0 gives 0.1 per frame, 25 gives 0.425, and speeds at or above maxSpeed
				// clamp to 0.75.
				smoothFollow = Mathf.Lerp(minSmoothFollow, maxSmoothFollow, Mathf.InverseLerp(0, maxSpeed, cart.GetVelocityOnTrack().magnitude));
			} else {
				smoothFollow = maxSmoothFollow;
			}

			tr.position = Vector3.Lerp(tr.position, cartTr.position, smoothFollow);
			tr.rotation = Quaternion.Lerp(tr.rotation, cartTr.rotation, smoothFollow); //Note: does not take shortest path. but Slerp seems too harsh on CPU.
		}
	}
}
