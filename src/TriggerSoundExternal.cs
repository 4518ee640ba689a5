/*
 * Each time the player enters in a matching coaster mode, an AudioSource is toggled; it may sit on
 * another object and otherwise defaults to this one's. It can also trigger a blink and frees child
 * rigidbodies.
 */
using UnityEngine;

/// <summary>
/// If true, turn the Audio Play before Trigger
/// </summary>
public class TriggerSoundExternal : MonoBehaviour
{
    public bool Blink;
    public AudioSource audio;
    public CoasterType CoasterMode = CoasterType.BOTH;

    private void Awake()
    {
        if (audio == null)
        {
            audio = GetComponent<AudioSource>();
        }
    }

    private void OnTriggerEnter(Collider other)
	{
        if (CoasterMode != CoasterType.BOTH && IController<PlayerStarter>.Instance.Player.Cart.CoasterMode != CoasterMode)
        {
            return;
        }

        if (other.CompareTag("Player"))
        {
            if (audio)
            {
                // With no AlreadyTriggered guard, entries alternate: the first plays, the next
                // stops, the third plays again.
                if (!audio.isPlaying)
                {
                    audio.Play();
                }
                else
                {
                    audio.Stop();
                }
            }
            if (Blink)
            {
                BlinkEffect.Instance.Blink();
            }

            Rigidbody[] rbs = GetComponentsInChildren<Rigidbody>();

            for (int i = 0; i < rbs.Length; i++)
            {
                rbs[i].isKinematic = false;
            }
        }
    }
}
