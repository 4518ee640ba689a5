/*
 * When the player enters, the track under the player's cart is set to accelerate and its brakes
 * are cleared with an empty SpeedAndForce.
 */
using UnityEngine;
using ZenFulcrum.Track;

public class TriggerStartCart : MonoBehaviour
{
	private Track track;
	private TrackCart cart;
	private bool holdCart;

	public Track.SpeedAndForce startingForce = new Track.SpeedAndForce
	{
		direction = Track.SpeedAndForce.ActDirection.Both,
		maxForce = 5,
		targetSpeed = 10
	};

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
			Debug.Log("Player Triggered on StartCart");

			// If Start found no Player, the TrackCart on the entering collider is used instead.
			if(cart == null)
				cart = other.transform.GetComponent<TrackCart>();

			track = cart.CurrentTrack;
			// Only the cart's current track at entry is changed; by default it pushes toward speed
			// 10 with at most force 5.
			track.acceleration = startingForce;
			track.brakes = new Track.SpeedAndForce();
		}
	}
}
