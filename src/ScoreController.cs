using UnityEngine;

public class ScoreController : IController<GameController>
{
	// Use this for initialization
	private void Start () {
		DontDestroyOnLoad (this);
	}
}
