/*
 * Base for game states run by a state machine. Each subclass supplies Enter and Exit coroutines,
 * which receive the state being left or entered, and a per-frame UpdateState. It can call
 * LoadScene during a transition to swap the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class GameState :  MonoBehaviour
{
	public GameStateEnum State;

	public abstract IEnumerator Enter(GameStateEnum OldState);
	public abstract IEnumerator Exit(GameStateEnum NewState);
	public abstract void UpdateState();

	public IEnumerator LoadScene(string sceneName, bool forceReload = false)
    { 
		// The load is skipped when the named scene is already active, unless forceReload is set.
		if (forceReload || !SceneManager.GetActiveScene().name.Equals(sceneName))
		{
			Debug.Log("Open '" + sceneName + "' scene");
			float lastProgres = 0;
			AsyncOperation async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);

			while (!async.isDone)
			{
				// Progress goes to the loading UI only when it changes, and only if a LoadingUI
				// exists.
				if (lastProgres != async.progress) {
					lastProgres = async.progress;
                    if (IController<LoadingUI>.Instance) {
                        IController<LoadingUI>.Instance.SetProgress(lastProgres);
                    }
					Debug.Log("Progress: " + async.progress);
                }
				yield return null;
			}
			yield return Resources.UnloadUnusedAssets();
		}
	}
}
