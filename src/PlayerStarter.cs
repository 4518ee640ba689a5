/// <summary>
/// The ride scene's controller: it holds the scene's Player and ends the ride in the menu.
/// </summary>
public class PlayerStarter : IController<PlayerStarter>
{
	public Player Player;

	public void EndScenario()
	{
		IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
	}
}
