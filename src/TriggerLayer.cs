/*
 * Changes the main camera's culling mask when the player enters.
 */
using UnityEngine;

public class TriggerLayer : MonoBehaviour
{
	public LayerMask LayersToRemove;
	public LayerMask LayersToAdd;
	private Camera cam;

	private void Awake()
	{
		cam = Camera.main;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && cam)
		{
			// LayersToRemove is cleared first, then LayersToAdd is set: mask 1011 with remove 0010
			// and add 0100 gives 1101.
			cam.cullingMask = (cam.cullingMask & ~LayersToRemove.value) | LayersToAdd;
		}
	}
}
