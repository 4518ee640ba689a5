/*
 * Turns the cart's over-boost on or off when the player enters, for the configured coaster mode or
 * any mode when BOTH; with both flags set, StopBoost wins.
 */
using UnityEngine;

public class TriggerBoost : MonoBehaviour
{
	public bool StartBoost;
	public bool StopBoost;

	public CoasterType CoasterMode = CoasterType.BOTH;

	void OnTriggerEnter(Collider other)
	{
		if (CoasterMode != CoasterType.BOTH && IController<PlayerStarter>.Instance.Player.Cart.CoasterMode != CoasterMode)
			return;

		if (other.CompareTag("Player"))
		{
			if (StartBoost)
				IController<PlayerStarter>.Instance.Player.Cart.IsOverBoosting = true;

			if (StopBoost)
				IController<PlayerStarter>.Instance.Player.Cart.IsOverBoosting = false;
		}
	}
}
