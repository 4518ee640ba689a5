using UnityEngine;

/// <summary>
/// Magic window: the phone's gyroscope turns the camera.
/// </summary>
public class GyroController : MonoBehaviour
{
	private readonly Quaternion baseRotation = Quaternion.Euler(90f, 0f, 0f);

	void Start()
	{
		Input.gyro.enabled = true;
	}

	void Update()
	{
		Quaternion attitude = Input.gyro.attitude;
		transform.localRotation = baseRotation * new Quaternion(attitude.x, attitude.y, -attitude.z, -attitude.w);
	}
}
