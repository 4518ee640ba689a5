/*
 * When a Player-tagged collider enters, calls each ticked action (start engine, stop engine, play
 * saws) on the scene's PlayerAnimSpeed. That component is found once in Awake, and nothing happens
 * if none exists.
 */
using UnityEngine;

namespace RenleRix.DreadBlood
{
	public class TriggerChangeCuttingSaw : MonoBehaviour
	{
		public bool	StartEngine;
		public bool	StopEngine;
		public bool	PlayCuttingSaws;
		
		PlayerAnimSpeed	animSpeed;

		void Awake () {
			animSpeed	= GameObject.FindObjectOfType <PlayerAnimSpeed>();
		}

		void OnTriggerEnter (Collider other) {
			if (other.tag == "Player") {
				if (animSpeed) {
					if (StartEngine) {
						animSpeed.StartEngine ();
					}
					if (StopEngine) {
						animSpeed.StopEngine ();
					}
					if (PlayCuttingSaws) {
						animSpeed.PlaySaws ();
					}
				}
			}
		}
	}
}
