/*
 * On player entry, toggles an audio source and optionally blinks the screen effect. It then knocks
 * loose every child rigidbody: each becomes non-kinematic, receives Force, loses its collider
 * after 0.25 s and is destroyed after 7.5 s.
 */
using UnityEngine;

namespace RenleRix.Halloween
{
	public class TriggerBrokenFence : MonoBehaviour
	{
		public bool	Blink;
		public AudioSource	audio;
		public Vector3	Force	= new Vector3 (0,100,-200);
		
		void Awake () {
			if (audio == null) {
				audio	= GetComponent <AudioSource>();
			}
		}
		
		void OnTriggerEnter (Collider other)
		{
			if (other.CompareTag ("Player")) {
				if (audio) {
					// Entering again while the sound is playing stops it instead of restarting it.
					if (!audio.isPlaying) {
						audio.Play ();
					} else {
						audio.Stop();
					}
				}
				if (Blink) {
					BlinkEffect.Instance.Blink ();
				}
				Rigidbody[] rbs	= GetComponentsInChildren <Rigidbody>();
				for (int i = 0; i < rbs.Length; i++) {
					rbs[i].isKinematic	= false;
					rbs[i].AddForce (Force, ForceMode.Force);
					Destroy (rbs[i].GetComponent <Collider>(), 0.25f);
					Destroy (rbs[i].gameObject, 7.5f);
				}
			}
		}
	}
}
