/*
 * Holds look speeds and yaw/pitch fields only; it defines no behaviour.
 */
using UnityEngine;

public class CameraMouseFollower : MonoBehaviour {
	private bool hasVRHeadset = true;
	
	public float speedH = 2.0f;
	public float speedV = 2.0f;
	private float yaw = 0.0f;
	private float pitch = 0.0f;
}
