/*
 * The player entering this trigger makes it the shooter's current zone, spawning targets.
 */
using Extensions;
using UnityEngine;

public class TargetZone : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			Debug.Log("TargetZone changed to: " + transform.name);
			IController<TargetShooterController>.Instance.ActualZone = this;
		}
	}
}
