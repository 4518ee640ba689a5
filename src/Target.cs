/*
 * Pooled target that faces the player's camera while visible and hides itself when hit, passed
 * behind the player, or older than MaxTimeOnScreen unscaled seconds. Config places it at a spawn
 * point and arms it; each hide path reports to the shooter controller, which spawns a replacement.
 */
using UnityEngine;
using Extensions;

public class Target : PoolObject
{
	public Renderer Model3DRenderer;

	Transform transform;
	Collider collider;
	AudioSource audio;

	Transform lookAt;

	public float MaxTimeOnScreen = 8;
	float startTime;

	protected override void Awake()
	{
		transform = GetComponent<Transform>();
		collider = GetComponent<Collider>();
		audio = GetComponent<AudioSource>();

		base.Awake();
	}

	public void Config(Transform parent)
	{
		lookAt = IController<PlayerStarter>.Instance.Player.MainCamera.transform;

		transform.parent = parent;
		transform.localPosition = Vector3.zero;

		Model3DRenderer.enabled = true;
		collider.enabled = true;
		IsDisabling = false;
		IsAtive = true;

		startTime = Time.unscaledTime;
	}

	// Update is called once per frame
	void Update()
	{
		if (!IsAtive)
			return;

		if (ItemOnScreemAnalyser.IsItemOnScreen(IController<PlayerStarter>.Instance.Player.MainCamera, transform.position, -1))
		{
			transform.LookAt(lookAt);
			Vector3 e = transform.localEulerAngles;
			e.z = 0;
			transform.localEulerAngles = e;
		}
		else
			if (IController<PlayerStarter>.Instance.Player.transform.InverseTransformPoint(transform.position).z < 0)
		{
			DisableByTimeOrDistance();
		}

		// Unscaled time, so slow motion does not lengthen a target's life.
		if (Time.unscaledTime - startTime > MaxTimeOnScreen)
			DisableByTimeOrDistance();
	}

	public void Hit()
	{
		Debug.Log("Target Hit: " + transform.name);
		DisableByHit(true);
	}

	protected override void DisableByHit(bool hit)
	{
		if (!IsAtive || IsDisabling)
			return;

		// A hit is reported as not missed; the target stays active until the clip length elapses.
		IController<TargetShooterController>.Instance.TargetHidded(false);
		Disable();
		Invoke("DisableCompletely", audio.clip.length);
	}

	protected override void DisableByTimeOrDistance()
	{
		if (!IsAtive || IsDisabling)
			return;

		// Only targets shown for over one second count as missed.
		IController<TargetShooterController>.Instance.TargetHidded(Time.unscaledTime - startTime > 1);

		Disable();
		DisableCompletely();
	}

	public override void Disable()
	{
		if (IsAtive == false || IsDisabling)
			return;

		IsDisabling = true;
		Model3DRenderer.enabled = false;
		collider.enabled = false;
	}

	void DisableCompletely()
	{
		IsAtive = false;
		CancelInvoke();
	}
}
