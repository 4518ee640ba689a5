/*
 * Brakes the player's cart on player entry: the current track loses its acceleration and takes
 * stoppingForce as its brakes.
 */
using UnityEngine;
using ZenFulcrum.Track;

public class TriggerStopCart : MonoBehaviour
{
	private Track track;
	private TrackCart cart;
	private bool holdCart;

	public Track.SpeedAndForce stoppingForce = new Track.SpeedAndForce
	{
		direction = Track.SpeedAndForce.ActDirection.Both,
		maxForce = 10,
		targetSpeed = 0
	};

	public float speedTolerance = .01f;

	private readonly WaitForFixedUpdate fixedWait = new WaitForFixedUpdate();

	// Start is called before the first frame update
	void Start()
    {
        Player player = FindObjectOfType<Player>();
        if (player != null)
            cart = player.Cart;
    }

    void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			Debug.Log("Player Triggered on StopCart");

			// If Start found no Player, the entering collider's TrackCart is used instead.
			if (cart == null)
				cart = other.transform.GetComponent<TrackCart>();

			track = cart.CurrentTrack;
			track.acceleration = new Track.SpeedAndForce();
			// By default this brakes toward speed 0 with at most force 10, and only on the track
			// the cart is on at entry.
			track.brakes = stoppingForce;
        }
    }
}
