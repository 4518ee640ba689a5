/*
 * Ends the scenario after an optional Delay. It starts the sound fade, waits for the
 * FadeOutDuration screen fade, then calls EndScenario. Either a player entry or, with
 * ExecuteOnEnable set, enabling the object starts it.
 */
using System.Collections;
using UnityEngine;

public class TriggerFinal : MonoBehaviour
{
    public float Delay;
    public bool ExecuteOnEnable;
    public float FadeOutDuration = .5f;

    public CoasterType CoasterMode = CoasterType.BOTH;

    private void OnEnable()
    {
        if (ExecuteOnEnable)
        { 
            // OnTriggerEnter treats a null collider as the player, so only the coaster mode check
            // applies here.
            OnTriggerEnter(null);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (CoasterMode != CoasterType.BOTH && IController<PlayerStarter>.Instance.Player.Cart.CoasterMode != CoasterMode)
        {
            return;
        }

        if (other == null || other.CompareTag("Player"))
        {
            StartCoroutine(End());
        }
    }

    public IEnumerator End()
    {
        if (Delay > 0)
        {
            yield return new WaitForSeconds(Delay);
        }

        SoundFade.Instance.FadeOut(FadeOutDuration);
        yield return ScreenFade.Instance.FadeOut(FadeOutDuration);

        IController<PlayerStarter>.Instance.EndScenario();
    }
}
