/*
 * Moves the player between the ride and another spot behind a screen fade. With a Destiny set, a
 * player who enters the trigger, if the coaster mode and cart type match, is parented to Destiny
 * at its origin. The cart animator is hidden, play stops, the track is cleared, and the component
 * removes itself. Without a Destiny, Start instead returns the player to the cart's pose after a
 * 1.95 s wait. It then shows the cart animator again and runs this object's TriggerOptimization
 * actions.
 */
using System.Collections;
using UnityEngine;

namespace RenleRix.NeonRider
{
	public class ChangePlayerLocation : MonoBehaviour
	{
		public Transform		Destiny;
		public CoasterType		CoasterMode	= CoasterType.BOTH;
		public CartType			CartType	= CartType.BOTH;
		public bool				PlayTransitionSound;
		public AudioSource		SoundToPlay;
		
		void Start ()
		{
			if (Destiny == null) {
				StartCoroutine (MovePlayerBack ());
			}
		}
		
		IEnumerator MovePlayerBack ()
		{
			ScreenFade.Instance.FadeOut (0f);
			yield return new WaitForSeconds (1.95f);
			// Detaching first stops the player from following the parent it was placed under.
			IController <PlayerStarter>.Instance.Player.transform.parent			= null;
			IController <PlayerStarter>.Instance.Player.transform.position			= IController <PlayerStarter>.Instance.Player.Cart.transform.position;
			IController <PlayerStarter>.Instance.Player.transform.rotation			= IController <PlayerStarter>.Instance.Player.Cart.transform.rotation;
			IController <PlayerStarter>.Instance.Player.CartAnimator.gameObject.SetActive (true);
			TriggerOptimization[] objects	= GetComponents <TriggerOptimization>();
			for (int i = 0; i < objects.Length; i++) {
				objects [i].DoAction (IController <PlayerStarter>.Instance.Player.transform.transform, false);
			}
			ScreenFade.Instance.FadeIn (2f);
			
		}
		
		void OnTriggerEnter (Collider other)
		{
			// BOTH matches any coaster mode; otherwise the player's cart must use this mode.
			if (this.CoasterMode != CoasterType.BOTH && IController <PlayerStarter>.Instance.Player.Cart.CoasterMode != this.CoasterMode) {
				return;
			}
			// Only ORIGINAL filters here; NOT_ORIGINAL is not checked and passes like BOTH.
			if (this.CartType == CartType.ORIGINAL && !IController <PlayerStarter>.Instance.Player.IsSimulationCartOriginal) {
				return;
			}
			if (other.CompareTag("Player")) {
				ScreenFade.Instance.FadeOut (0f);
				IController <PlayerStarter>.Instance.Player.transform.parent			= Destiny;
				IController <PlayerStarter>.Instance.Player.transform.localPosition		= Vector3.zero;
				IController <PlayerStarter>.Instance.Player.transform.localRotation		= Quaternion.identity;
				IController <PlayerStarter>.Instance.Player.CartAnimator.gameObject.SetActive (false);
				IController <PlayerStarter>.Instance.Player.Playing						= false;
				IController <PlayerStarter>.Instance.Player.Cart.CurrentTrack			= null;
				// With a transition sound, FadeIn gets 0 and the blink effect covers the change;
				// otherwise FadeIn gets 2.
				if (PlayTransitionSound && SoundToPlay) {
					SoundToPlay.Play ();
					ScreenFade.Instance.FadeIn (0f);
					BlinkEffect.Instance.fadeOutDelay	= 2f;
					BlinkEffect.Instance.Blink ();
				} else {
					ScreenFade.Instance.FadeIn (2f);
				}
				// Removes only this component, so the move happens once.
				Destroy (this);
			}
			
		}
	}
}
