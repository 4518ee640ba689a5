/*
 * On start, deactivates one camera object and then activates the other; both must be assigned.
 */
using UnityEngine;

namespace RenleRix.NeonRider
{
	public class ToggleCameras : MonoBehaviour
	{
		public GameObject CameraToEnable;
		public GameObject CameraToDisable;
		
		void Start ()
		{
			CameraToDisable.SetActive (false);
			CameraToEnable.SetActive (true);
		}
	}
}
