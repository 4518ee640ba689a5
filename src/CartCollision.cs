/*
 * Detects crashes of the player's cart and hands each run's first crash to the cart's score event.
 * Start sets up a kinematic Rigidbody and two box colliders, one solid and one trigger, on the
 * Player layer. Physics contacts, trigger entries and, while the cart is off track, two short
 * raycasts all go through Collide.
 */
using UnityEngine;
using ZenFulcrum.Track;

public class CartCollision : MonoBehaviour
{
	/// <summary>
	/// Static, so it is shared by every instance; Start clears it, and once set no later hit is
	/// handled.
	/// </summary>
	public static bool AlreadyCalled;

	public AudioSource audio;
    public LayerMask LinecastLayerMask;

	private TrackCart trackCart;

	private Rigidbody rb;
    private Transform tr;

	private RaycastHit raycastInfo;
    public float floorTolerance = 0.5f;

	void Start () 
	{
        tr = transform;

		AlreadyCalled = false;
		trackCart = IController<PlayerStarter>.Instance.Player.Cart;

		if(audio == null)
		{
			audio = GetComponent<AudioSource>();
		}

		rb = GetComponent<Rigidbody>();
		if(rb == null)
		{
			rb = gameObject.AddComponent<Rigidbody>();
		}
		// Kinematic, so the body follows the cart instead of being moved by physics while still
		// receiving contact and trigger messages.
		rb.isKinematic = true;

		gameObject.layer = LayerMask.NameToLayer("Player");
		BoxCollider[] colliders = GetComponents<BoxCollider>();

		// Adds colliders until there are at least two; with one already present the loop runs
		// once, and any extra ones are kept and resized too.
		for (int i = colliders.Length; i < 2; i++)
		{
			gameObject.AddComponent<BoxCollider>();
		}

		colliders = GetComponents<BoxCollider>();
		// The first collider stays solid for OnCollisionEnter and the second is a trigger for
		// OnTriggerEnter.
		colliders[0].isTrigger = false;
		colliders[1].isTrigger = true;
		for(int i = 0; i < colliders.Length; i++)
		{
			colliders[i].center = new Vector3(0, 0, 0.125f);
			colliders[i].size = new Vector3(0.25f, 0.25f, 0.25f);
		}
	}

	void OnCollisionEnter(Collision collision)
    {
        Collide(collision.transform);
    }

	void OnTriggerEnter(Collider other)
    {
        Collide(other.transform);
    }
	
	void LateUpdate()
	{
		if(trackCart.IsOutOffTrack &&
			IController<PlayerStarter>.Instance.Player.Playing &&
			!AlreadyCalled &&
			!trackCart.IsTeleporting && !trackCart.AlreadyOnScore && trackCart.CoasterMode == CoasterType.NORMAL)
		{
            Debug.DrawRay(IController<PlayerStarter>.Instance.Player.tr.position + floorTolerance * IController<PlayerStarter>.Instance.Player.tr.up, IController<PlayerStarter>.Instance.Player.tr.up);
            Debug.DrawRay(tr.position, IController<PlayerStarter>.Instance.Player.tr.forward);

            // Casts 1 unit along the player's forward axis first, then 1 unit upward from
            // floorTolerance above the player; QueryTriggerInteraction.Collide lets trigger
            // colliders count as hits.
            if (Physics.Raycast(tr.position, IController<PlayerStarter>.Instance.Player.tr.forward, out raycastInfo, 1, LinecastLayerMask.value, QueryTriggerInteraction.Collide))
            {
                Collide(raycastInfo.transform);
            }
            else if (Physics.Raycast(IController<PlayerStarter>.Instance.Player.tr.position + floorTolerance * IController<PlayerStarter>.Instance.Player.tr.up, IController<PlayerStarter>.Instance.Player.tr.up, out raycastInfo, 1, LinecastLayerMask.value, QueryTriggerInteraction.Collide))
            {
                Collide(raycastInfo.transform);
            }
		}
	}

    private void Collide(Transform tr)
    {
        if (IController<PlayerStarter>.Instance.Player.Playing &&
           !AlreadyCalled &&
           !trackCart.IsTeleporting && !trackCart.AlreadyOnScore && trackCart.CoasterMode == CoasterType.NORMAL)
        {
            // These tags belong to the player or to pickups and markers along the track, so
            // touching them is never a crash.
            if (tr.CompareTag("Player") ||
                tr.CompareTag("Trigger") ||
                tr.CompareTag("Checkpoint") ||
                tr.CompareTag("Achievement")
            )
            {
                return;
            }

            // An Enemy hit always ends the run; while off track, any hit that passed the tag
            // filter above ends it too.
            if (tr.CompareTag("Enemy") || trackCart.IsOutOffTrack)
            {
                Debug.Log("Physics.Linecast hit on " + ((tr.parent) ? tr.parent.name + ":" + tr.name : tr.name));

                // Set before the score event so that further contacts in the same frame are
                // ignored.
                AlreadyCalled = true;
                trackCart.ChangeToScoreEvent(false);

                AudioSource trackAudio = tr.GetComponent<AudioSource>();
                if (trackAudio && trackAudio.clip)
                {
                    Debug.Log("ColliderAudio " + trackAudio.clip.name);
                    trackAudio.Play();
                    // When the object hit has its own clip, the cart sound is lowered to 0.75 so
                    // both can be heard.
                    if (audio) audio.volume = 0.75f;
                }

                if (audio)
                {
                    // A random pitch between 0.75 and 1.5 varies the crash sound on each hit.
                    audio.pitch = Random.Range(0.75f, 1.5f);
                    audio.Play();
                }
            }
        }
    }
}
