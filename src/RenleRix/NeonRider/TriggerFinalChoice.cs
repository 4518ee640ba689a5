/*
 * Ends the scenario when the player enters and the coaster mode and cart type match. After an
 * optional delay, sound and screen fade out over FadeOutDuration, then the controller's
 * EndScenario runs.
 */
using System.Collections;
using UnityEngine;

namespace RenleRix.NeonRider
{
	public class TriggerFinalChoice : MonoBehaviour
	{
		public float		Delay;
		public CoasterType	CoasterMode	= CoasterType.BOTH;
		public CartType		CartType	= CartType.BOTH;
		public float		FadeOutDuration	= 0.5f;
		
		void OnTriggerEnter (Collider other)
		{
			
			if (this.CoasterMode != CoasterType.BOTH && IController<PlayerStarter>.Instance.Player.Cart.CoasterMode != this.CoasterMode) {
				return;
			}
			// Only NOT_ORIGINAL filters here, rejecting the original simulation cart; ORIGINAL
			// passes like BOTH.
			if (this.CartType == CartType.NOT_ORIGINAL && IController <PlayerStarter>.Instance.Player.IsSimulationCartOriginal) {
				return;
			}
			if (other.CompareTag ("Player")) {
				StartCoroutine (End ());
			}
		}
		
		IEnumerator End ()
		{
			if (Delay > 0) {
				yield return new WaitForSeconds (Delay);
			}
			SoundFade.Instance.FadeOut (FadeOutDuration, null);
			// Waits only on the screen fade; the sound fade runs alongside it.
			yield return ScreenFade.Instance.FadeOut (FadeOutDuration);
			IController <PlayerStarter>.Instance.EndScenario ();
		}
	}
}
