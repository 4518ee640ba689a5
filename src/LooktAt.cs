/*
 * Turns a transform toward a target; it uses its own transform and the player's camera when none
 * are set. With DoOnUpdate on, it aims every LateUpdate, keeping the local y and z angles and
 * adding AddToX to the pitch. Otherwise it only yaws toward the target, at each end of frame,
 * while a Player-tagged collider is inside its trigger.
 */
using UnityEngine;
using System.Collections;

public class LooktAt : MonoBehaviour
{
	public Transform lookingFrom;
	public Transform lookAt;
	Transform tr;
	
	Vector3 originalRotation;
	
	public bool	DoOnUpdate;
	public float AddToX = 0;
	
	Vector3 auxLocalEulerAngles;
	
	WaitForEndOfFrame yieldInstruction = new WaitForEndOfFrame();
	
	void Start ()
	{
		if (lookingFrom == null) {
			tr					= transform;
		} else {
			tr					= lookingFrom;
		}
		
		originalRotation			= tr.eulerAngles;
	
		if (lookAt == null) {
			lookAt = IController <PlayerStarter>.Instance.Player.MainCamera.transform;
		}
	}
	
	void LateUpdate () {
		if (DoOnUpdate) {
			if (lookAt) {
				auxLocalEulerAngles	= tr.localEulerAngles;
				tr.LookAt (lookAt);
				tr.localEulerAngles	= new Vector3 (tr.localEulerAngles.x + AddToX, auxLocalEulerAngles.y, auxLocalEulerAngles.z);
			}
		}
	}

	bool	isFollowing;

	void OnTriggerEnter (Collider other)
	{
		if (DoOnUpdate) {
			return;
		}
		if (other.CompareTag ("Player")) {
			isFollowing	= true;
			// Each enter starts a new Follow loop, which keeps running until an exit clears
			// isFollowing.
			StartCoroutine (Follow ());
		}
	}
	void OnTriggerExit (Collider other)
	{
		if (DoOnUpdate) {
			return;
		}
		if (other.CompareTag ("Player")) {
			isFollowing	= false;
		}
	}

	IEnumerator Follow ()
	{
		while (isFollowing) {
			tr.LookAt (lookAt);
			// Keeps the x and z angles saved at Start and takes only the yaw from LookAt.
			originalRotation.y		= tr.eulerAngles.y;
			tr.eulerAngles	= originalRotation;
			yield return yieldInstruction;
		}
	}
}
