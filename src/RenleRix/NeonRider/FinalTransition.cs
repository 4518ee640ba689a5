/*
 * On start, runs the End coroutine of this object's TriggerFinal.
 */
using UnityEngine;

namespace RenleRix.NeonRider
{
	public class FinalTransition : MonoBehaviour {
		void Start ()
		{
			TriggerFinal ts			= GetComponent <TriggerFinal>();
			StartCoroutine (ts.End ());
		}
	}
}
