/*
 * Sets the cart's RotationFactor when the player enters; the cart is cached from the player at
 * Start, or taken from the entering object if none.
 */
using UnityEngine;
using ZenFulcrum.Track;

public class TriggerChangeRotationFactor : MonoBehaviour
{
	TrackCart cart;
	public float RotationFactor = 17.5f;

	// Use this for initialization
	void Start()
	{
		if (IController<PlayerStarter>.Instance.Player != null)
		{
			cart = IController<PlayerStarter>.Instance.Player.Cart;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			if (cart == null)
				cart = other.transform.GetComponent<TrackCart>();

			cart.RotationFactor = RotationFactor;
		}
	}
}
