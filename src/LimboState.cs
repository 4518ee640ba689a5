/*
 * Placeholder state whose enter and exit each yield one frame; StateMachine passes LIMBO as the
 * previous state on the first entry.
 */
using System.Collections;
using UnityEngine;

public class LimboState : GameState {
    void Awake() {
        State = GameStateEnum.LIMBO;
    }
    public override IEnumerator Enter(GameStateEnum OldState) {
		yield return null;
    }
    public override IEnumerator Exit(GameStateEnum NewState) {
		yield return null;
    }
    public override void UpdateState() {

    }
}
