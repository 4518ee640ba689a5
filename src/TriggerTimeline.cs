/*
 * Plays or stops a PlayableDirector when the player enters with a matching coaster mode and cart
 * type. DoAction does the work and can be called directly, which skips VerifyConditions.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TriggerTimeline : MonoBehaviour
{
	public bool AlreadyTriggered;
	public bool AlreadyInitialized;
	public bool NeverDoInverse;
	public bool StopImmediate;

	public PlayableDirector timeline;
	public bool PlayImmediate = true;

	public CoasterType CoasterMode = CoasterType.BOTH;
	public CartType CartType = CartType.BOTH;

    void Awake()
    {
		AlreadyInitialized = true;
    }

    void OnTriggerEnter(Collider other)
	{
		if (!VerifyConditions()) return;

		if (other.CompareTag("Player"))
		{
            DoAction();
        }
    }

	public void DoAction()
    {
        // Once this is set, VerifyConditions rejects every later entry, so the trigger path runs
        // DoAction at most once. The flag flips below only change later direct calls.
        AlreadyTriggered = true;
        if (timeline != null)
        {
            if (PlayImmediate)
            {
                // Re-enables a director that an earlier stop left disabled.
                if (!timeline.enabled)
                {
                    timeline.enabled = true;
                }
                timeline.Play();
            }
            // With both flags set, the timeline starts and is stopped in the same call.
            if (StopImmediate)
            {
                timeline.Stop();
                timeline.enabled = false;
            }

            if (!NeverDoInverse)
            {
                PlayImmediate = !PlayImmediate;
                StopImmediate = !StopImmediate;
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
