using UnityEngine;

/// <summary>
/// Shoots a ray along its forward on the shooter's layers: a Target hit counts a hit, anything else a miss.
/// </summary>
public class Weapon : MonoBehaviour
{
	public float Range = 100f;

	public void Shoot()
	{
		TargetShooterController shooter = IController<TargetShooterController>.Instance;

		RaycastHit hit;
		if (Physics.Raycast(transform.position, transform.forward, out hit, Range, shooter.ShootingLayers.value, QueryTriggerInteraction.Collide))
		{
			Target target = hit.transform.GetComponent<Target>();
			if (target != null)
			{
				target.Hit();
				shooter.ShotHitted();
				return;
			}
		}

		shooter.ShotMissed();
	}
}
