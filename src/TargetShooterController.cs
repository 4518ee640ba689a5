/*
 * Runs the shooter coaster mode: Config builds the target pool, slow-motion audio and weapons, or
 * destroys this object in other modes. Entering a TargetZone replaces the spawn points and shows a
 * target; each hidden target decrements the showing count and asks for another, up to MaxTargets,
 * with each spawn point used once per zone. Score counters and the hit streak change from hit,
 * miss and hide callbacks, and slow-motion stamina updates every LateUpdate while the player is
 * playing.
 */
using Extensions;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class TargetShooterController : IController<TargetShooterController>
{
	[Header("Weapon Properties")]
	public Weapon WeaponPrefab;
	public LayerMask ShootingLayers;
	public bool ShowDebugRay;
	Transform LeftHand;
	Transform RightHand;
	Weapon LeftWeapon;
	Weapon RightWeapon;

	[Space(5), SerializeField]
	public SlowMotionProperties SlowMotion;

	[Header("Target Properties")]
	public Target TargetPrefab;
	protected Pool<Target> TargetPool;

	List<Transform> spawnPoints;

	[Header("Score Properties")]
	public int ShotsMissed;
	public int TargetsHitted;
	public int TargetsMissed;
	public int MaxHitsInARow;

	[HideInInspector]
	public bool LastSlowInput;

	int hitsInARow;

	int TargetsShowing;
	public int MaxTargets = 2;
	public TargetZone ActualZone
	{
		set
		{
			if (value != null)
			{
				// Child transforms of the zone, excluding the zone's own.
				spawnPoints = value.GetComponentsInChildren<Transform>().Where(go => go.gameObject != value.gameObject).ToList();
				ShowAnotherTarget();
			}
		}
	}

	public int TotalShots { get { return ShotsMissed + TargetsHitted; } }

	public int TotalTargets { get { return TargetsMissed + TargetsHitted; } }

	public bool ShootInputLeft { set { if (value && LeftWeapon)LeftWeapon.Shoot(); } }

	public bool ShootInputRight { set { if (value && RightWeapon)RightWeapon.Shoot(); } }

	public bool SlowInput
	{
		set
		{
			if (value == LastSlowInput)
				return;

			if (value)
			{
				// Starting needs stamina of at least Cooldown; stopping is always allowed.
				if (SlowMotion.Stamina < SlowMotion.Cooldown)
					return;
			}

			LastSlowInput = value;

			if (LastSlowInput)
				SlowMotion.Start();
			else
				SlowMotion.Stop();
		}
	}

	Player Player
	{
		get
		{
			return IController<PlayerStarter>.Instance.Player;
		}
	}

	public override void Awake()
	{
		base.Awake();
	}

	public void Config()
	{
		if (Player.Cart.CoasterMode != CoasterType.SHOOTER)
		{
			Destroy(gameObject);
			return;
		}
		TargetPool = new Pool<Target>();
		TargetPool.Add(Instantiate(TargetPrefab));

		SlowMotion.AudioSourcesConfig();
		LastSlowInput = false;
		SlowMotion.Stamina = SlowMotion.MaxTime;
		HandsConfig();
	}

	void HandsConfig()
	{
		RightWeapon = Instantiate(WeaponPrefab);
		if (RightHand)
		{
			RightWeapon.transform.SetParent(RightHand);
			RightWeapon.transform.localPosition = Vector3.zero;
		}
		else
		{
			RightWeapon.transform.SetParent(Player.MainCamera.transform);
			// Without a right hand, the weapon sits 0.25 below and ahead of the camera.
			RightWeapon.transform.localPosition = new Vector3(0, -.25f, .25f);
		}
		RightWeapon.transform.localRotation = Quaternion.identity;

		if (LeftHand)
		{
			LeftWeapon = Instantiate(WeaponPrefab);
			LeftWeapon.transform.SetParent(LeftHand);
			LeftWeapon.transform.localPosition = Vector3.zero;
			LeftWeapon.transform.localRotation = Quaternion.identity;
		}
	}

	void LateUpdate()
	{
		if (!Player.Playing)
			return;

		SlowMotion.UpdateStamina();
	}

	public void ShotHitted()
	{
		Debug.Log("ShotHitted");
		TargetsHitted++;
		IController<ShooterScoreHUD>.Instance.UpdateHits(TargetsHitted);

		hitsInARow++;
		// The streak resets only when a target is missed, not on a missed shot.
		if (hitsInARow > MaxHitsInARow)
			MaxHitsInARow = hitsInARow;
	}

	public void ShotMissed()
	{
		Debug.Log("ShotMissed");
		ShotsMissed++;
	}

	public void TargetHidded(bool missed)
	{
		Debug.Log("TargetHidded");
		if (missed)
		{
			TargetsMissed++;
			IController<ShooterScoreHUD>.Instance.UpdateMisses(TargetsMissed);

			hitsInARow = 0;
		}

		TargetsShowing--;

		ShowAnotherTarget();
	}

	protected void ShowAnotherTarget()
	{
		if (TargetsShowing >= MaxTargets)
			return;

		if (spawnPoints != null && spawnPoints.Count > 0)
		{
			TargetsShowing++;

			int randomSpawnPoint = -1;
			randomSpawnPoint = Random.Range(0, spawnPoints.Count);
			Transform selectedSpawnPoint = spawnPoints[randomSpawnPoint];

			// Removed so no two targets share a spawn point until the next zone refills the list.
			spawnPoints.RemoveAt(randomSpawnPoint);

			Target t = TargetPool.Get();
			// An empty pool grows by one new target.
			if (t == null)
			{
				t = Instantiate(TargetPrefab);
				TargetPool.Add(t);
			}
			t.Config(selectedSpawnPoint);
		}
	}
}
