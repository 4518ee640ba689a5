using System.Collections;

/// <summary>
/// The first state on Cardboard. GameController.MagicWindow already holds the choice between the headset
/// and the magic window, so it goes straight on to the introduction.
/// </summary>
public class VRChooserState : GameState
{
	void Awake()
	{
		State = GameStateEnum.VR_CHOOSER;
	}

	public override IEnumerator Enter(GameStateEnum OldState)
	{
		IController<GameController>.Instance.ChangeState(GameStateEnum.INTRODUCTION);
		yield return null;
	}

	public override IEnumerator Exit(GameStateEnum NewState)
	{
		yield return null;
	}

	public override void UpdateState()
	{
	}
}
