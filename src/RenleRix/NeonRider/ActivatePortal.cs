/*
 * Ties an occlusion portal and a TriggerObject to this object's active state. Enabling opens the
 * portal and disabling closes it, and both call DoAction with the player transform.
 */
using System.Collections;
using UnityEngine;

namespace RenleRix.NeonRider
{
	public class ActivatePortal : MonoBehaviour
	{
		public Transform			PlayerTransform;
		public OcclusionPortal		portal;
		public TriggerObject		trigger;

		public bool disableOnStart = true;

		void Awake ()
		{
			trigger	= GetComponent <TriggerObject>();
		}

		IEnumerator Start ()
		{
			// With disableOnStart set, the object deactivates one frame after Start, which also
			// runs OnDisable.
			yield return null;

			if (disableOnStart) 
				gameObject.SetActive (false);
		}

		void OnEnable ()
		{
			if (portal) {
				portal.open	= true;
			}
			if (trigger) {
				trigger.DoAction (PlayerTransform, false);
			}
		}

		void OnDisable ()
		{
			if (portal) {
				portal.open	= false;
			}
			if (trigger) {
				trigger.DoAction (PlayerTransform, false);
			}
		}
	}
}
