/*
 * Sets the cart's CoasterDirection to this trigger's value when the player enters, limited to one
 * coaster mode unless set to BOTH.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerChangeDirection : MonoBehaviour
{
	public float CoasterDirection = 1;

	public CoasterType CoasterMode = CoasterType.BOTH;

	protected virtual void OnTriggerEnter(Collider other)
	{
		if (CoasterMode != CoasterType.BOTH && IController<PlayerStarter>.Instance.Player.Cart.CoasterMode != CoasterMode)
			return;

		if (other.tag == "Player")
		{
			IController<PlayerStarter>.Instance.Player.Cart.CoasterDirection = CoasterDirection;
		}
	}
}
