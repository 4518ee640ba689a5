/*
 * Entering play stamps the cart's start time, marks the player as playing and waits for the UI's
 * play entry; updates refresh the play UI, and exit stops play and fades out.
 */
using System.Collections;
using UnityEngine;

public class PlayingState : GameState
{
	void Awake()
	{
		State = GameStateEnum.PLAYING;
	}

	public override IEnumerator Enter(GameStateEnum OldState)
	{
		Player player = IController<PlayerStarter>.Instance.Player;
		player.Cart.StartTime = Time.time;
		player.Playing = true;
		// The config is optional, so the scene runs without it.
		if (IController<SantaClausConfig>.Instance)
		{
			IController<SantaClausConfig>.Instance.EnterPlay(player.Cart.StartTime);
		}

		yield return StartCoroutine(IController<GameController>.Instance.UIManager.EnterPlaying());
	}

	public override IEnumerator Exit(GameStateEnum NewState)
	{
		IController<PlayerStarter>.Instance.Player.Playing = false;

		// The sound fade is started but not yielded on, so it runs alongside the screen fade that
		// Exit waits for.
		SoundFade.Instance.FadeOut(0.5f);
		yield return ScreenFade.Instance.FadeOut(0.5f);
	}

	public override void UpdateState()
	{
		IController<GameController>.Instance.UIManager.UpdatePlaying();
	}
}
