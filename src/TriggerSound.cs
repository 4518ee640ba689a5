/*
 * Fires once when the player enters with a matching coaster mode and cart type. It plays this
 * object's AudioSource and can trigger a blink. It also makes each child rigidbody non-kinematic
 * so physics takes over, with no added force. VerifyConditions checks AlreadyTriggered first, so
 * later entries stop there.
 */
using UnityEngine;

/// <summary>
/// If true, turn the Audio Play before Trigger
/// </summary>
public class TriggerSound : MonoBehaviour
{
    public bool AlreadyTriggered;
	public bool AlreadyInitialized;
    public bool Blink;

    public CoasterType CoasterMode = CoasterType.BOTH;
    public CartType CartType = CartType.BOTH;

    void Awake()
    {
        AlreadyInitialized = true;
    }

    void OnTriggerEnter(Collider other)
	{
        // Conditions run before the tag check, so non-player colliders also read PlayerStarter
        // until AlreadyTriggered is set.
        if (!VerifyConditions()) return;

        if (other.CompareTag("Player"))
        {
            AlreadyTriggered = true;
            var audioSource = GetComponent<AudioSource>();
			if (audioSource != null)
			{
				audioSource.Play();
			}

            if (Blink)
            {
                BlinkEffect.Instance.Blink();
            }

            Rigidbody[] rbs = GetComponentsInChildren<Rigidbody>();

            // The rigidbodies are released but never pushed or destroyed here.
            foreach (Rigidbody rb in rbs)
            {
            rb.isKinematic = false;
            }
        }
    }

    public bool VerifyConditions()
    {
        if (AlreadyTriggered) return false;

        if (CoasterMode != CoasterType.BOTH && IController<PlayerStarter>.Instance.Player.Cart.CoasterMode != CoasterMode)
        {
            return false;
        }

        if (CartType == CartType.ORIGINAL && !IController<PlayerStarter>.Instance.Player.IsSimulationCartOriginal)
        {
            return false;
        }

        if (CartType == CartType.NOT_ORIGINAL && IController<PlayerStarter>.Instance.Player.IsSimulationCartOriginal)
        {
            return false;
        }

        return true;
    }
}
