/*
 * On start, plays two screen blinks 1.25 seconds apart: the first with a 1 s fade-out delay, the
 * second with 0.5 s.
 */
using UnityEngine;
using System.Collections;

namespace RenleRix.NeonRider
{
	public class Blink : MonoBehaviour
	{
		IEnumerator Start ()
		{
			BlinkEffect.Instance.fadeOutDelay	= 1f;
			BlinkEffect.Instance.Blink ();
			yield return new WaitForSeconds (1.25f);
			BlinkEffect.Instance.fadeOutDelay	= 0.5f;
			BlinkEffect.Instance.Blink ();
		}
	}
}
