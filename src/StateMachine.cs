/*
 * Runs one GameState at a time, driving each transition as a coroutine that awaits the old state's
 * Exit and then the new state's Enter. Requests made during a transition are queued and replayed
 * one at a time as each transition ends, and UpdateState is called each frame only outside
 * transitions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StateMachine : MonoBehaviour {

    protected GameState currentState;

    /// <summary>
    /// Pending states in the order they will be entered.
    /// </summary>
    protected List<GameState> Scheduler;

    public bool IsInTransition { get; private set; }

    public GameState GetCurrentState() {
        return currentState;
    }

    protected void Awake() {
        if (Scheduler == null) {
            Scheduler = new List<GameState>();
        }
    }

    protected void Update() {
        if (currentState != null && !IsInTransition) {
            currentState.UpdateState();
        }
    }

    //change current state
    public void SetFirstState(GameState NewState) {
        if (currentState != null) {
            Debug.LogErrorFormat("[FSM] Trying to SetFirstState to '{1}' but it already is '{0}'.", 
                currentState.State.ToString(), NewState.State.ToString());
            return;
        }

        currentState = NewState;
        // LIMBO is passed as the previous state because nothing was entered before.
        StartCoroutine(currentState.Enter(GameStateEnum.LIMBO));
    }

    //change current state
    public void ChangeState(GameState NewState) {        
        if (!IsInTransition) {
            Debug.LogFormat("[FSM] Changing '{0}' => '{1}'", currentState.State.ToString(), NewState.State.ToString());
            StartCoroutine(ChangeStateRoutine(NewState));
        } else {
            // LOADED requested while LOADING is still transitioning jumps ahead of every queued
            // state; a queue of [MENU] becomes [LOADED, MENU].
            if (currentState.State == GameStateEnum.LOADING && NewState.State == GameStateEnum.LOADED) {
                Scheduler.Insert(0, NewState); //Insert NewState at the start of scheduler
                Debug.LogFormat("[FSM] Scheduling Fast Pass '{0}'", NewState.State.ToString());
            } else {
                Scheduler.Add(NewState);
                Debug.LogFormat("[FSM] Scheduling '{0}'", NewState.State.ToString());
            }
        }
    }

    //change state in the middle of the frame
    protected IEnumerator ChangeStateRoutine(GameState NewState) {
        IsInTransition = true;
        // MENU is reported as the previous state when there is no current state.
        GameStateEnum OldState = GameStateEnum.MENU;
        if (currentState != null) {
            Debug.Log("[FSM] Exiting " + currentState.State.ToString());
            OldState = currentState.State;
            yield return StartCoroutine(currentState.Exit(NewState.State));
        }

        if (NewState != null) {
            Debug.Log("[FSM] Entering " + NewState.State.ToString());
            currentState = NewState;
            yield return StartCoroutine(currentState.Enter(OldState));            
        }

        IsInTransition = false;
        // Clearing IsInTransition first lets the dequeued state start its transition at once
        // instead of being queued again.
        ChangeToTheNextState();
    }

    protected void ChangeToTheNextState() {
        Debug.Log("[FSM] Scheduler.Count: " + Scheduler.Count);

        if (Scheduler.Count > 0) {
            GameState nextState = Scheduler[0];
            Scheduler.RemoveAt(0);
            ChangeState(nextState);
        }
    }

    public Coroutine QuitCurrentState(GameStateEnum newState) {
        if (currentState != null) {
            // Runs only the current state's Exit; currentState, the transition flag and the queue
            // stay unchanged.
            return StartCoroutine(currentState.Exit(newState));
        }
        return null;
    }
}
