using System;
using UnityEngine;
using ZenFulcrum.Track;

/// <summary>
/// The rider: the cart it rides, its camera rig and the race input. The cart and the camera are set in the
/// scene; the cart model and its camera spawn points come from LoadedState.
/// </summary>
public class Player : MonoBehaviour
{
	public TrackCart Cart;
	public Camera MainCamera;
	public float maxSpeed = 30f;

	[HideInInspector] public Animator CartAnimator;
	[HideInInspector] public Transform LeftCameraSpawpoint;
	[HideInInspector] public Transform RightCameraSpawpoint;
	[HideInInspector] public bool IsSimulationCartOriginal;
	[HideInInspector] public bool Playing;
	[HideInInspector] public bool AccelerateInput;
	[HideInInspector] public bool BrakeInput;
	[HideInInspector] public Transform tr;

	public event Action<bool, float> OnShowScore;

	void Awake()
	{
		tr = transform;
	}

	/// <summary>
	/// Readies the cart for a new run: on the track start, or in the race at the last saved checkpoint.
	/// </summary>
	public void Config()
	{
		Playing = false;

		Transform start = Cart.transform;
		if (Cart.CoasterMode == CoasterType.NORMAL && IController<CheckpointController>.Instance != null &&
			IController<CheckpointController>.Instance.LastCheckpoint != null)
		{
			start = IController<CheckpointController>.Instance.LastCheckpoint.Location;
		}
		Cart.Teleport(start.position);
	}

	/// <summary>
	/// Seats the camera rig at the cart's left spawn point.
	/// </summary>
	public void FixCameraPosition()
	{
		Transform rig = MainCamera.transform.parent;
		rig.position = LeftCameraSpawpoint.position;
		rig.rotation = LeftCameraSpawpoint.rotation;
	}

	public void EnableCamera()
	{
		MainCamera.enabled = true;
	}

	public void ShowScore(bool won, float totalTime)
	{
		if (OnShowScore != null)
		{
			OnShowScore(won, totalTime);
		}
	}
}
