/*
 * Waits for a one-second screen fade-out, then loads the scene named FinalScene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RenleRix.NeonRider
{
	public class LoadingFinalScene : MonoBehaviour
	{
		IEnumerator Start ()
		{
			yield return ScreenFade.Instance.FadeOut (1f);
			string sceneName	= "FinalScene";
			SceneManager.LoadScene(sceneName);
		}
	}
}
