/*
 * Sets _SpecColor to colorToChange on each listed material on Start and back to defaultColor in
 * OnDestroy, skipping empty slots both times.
 */
using UnityEngine;

namespace RenleRix.NeonRider
{
	public class ChangeSpecular : MonoBehaviour
	{
		public Color defaultColor;
		public Material[] specularsToChange;
		public Color colorToChange;

		void Start ()
		{
			for (int i = 0; i < specularsToChange.Length; i++) {
				if (specularsToChange[i])
				specularsToChange[i].SetColor ("_SpecColor", colorToChange);
			}
		}

		void OnDestroy ()
		{
			if (specularsToChange != null) {
				for (int i = 0; i < specularsToChange.Length; i++) {
					if (specularsToChange[i])
					specularsToChange[i].SetColor ("_SpecColor", defaultColor);
				}
			}
		}
	}
}
