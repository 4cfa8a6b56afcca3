/*
 * Holds named menu states, one of them current. Entering a state runs its OnEnter and then
 * activates its GameObject; exiting runs its OnExit and then deactivates it. Init switches states
 * unconditionally, but Goto only follows names listed in the current state's transitions, so Init
 * must set a current state before Goto is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace MenuStateMachine {
  public class MenuStateMachine : MonoBehaviour {
    State currentState;

    public Dictionary<string, State> states = new Dictionary<string, State>();

    public void Init(string state) {
      if (currentState != null) {
        currentState.Exit();
      }

      // Unlike Goto, this skips the transition check. An unknown name throws only after the
      // previous state has already exited.
      currentState = states[state];
      currentState.Enter();
    }

    public void AddState(State state) {
      // Dictionary.Add throws if a state with the same name is already registered.
      states.Add(state.name, state);
    }

    public void Goto(string target) {
      if (!states.ContainsKey(target)) {
        Debug.LogError("This state machine doesn't contain state " + target);
        return;
      }
      

      // Transitions are matched by name. A disallowed move only logs an error and leaves the
      // current state active.
      if (Array.IndexOf(currentState.transitions, target) != -1) {
        currentState.Exit();
        currentState = states[target];
        currentState.Enter();
      } else {
        Debug.LogError("State "+currentState.name+" can not go to State "+target);
      }
    }
  }

  public class State {
    public string name;
    public string[] transitions;
    public GameObject gameObject;

    public OnEnterDelegate OnEnter;
    public OnExitDelegate OnExit;
    public delegate void OnEnterDelegate();
    public delegate void OnExitDelegate();

    public State(string name, string[] transitions, GameObject gameObject, OnEnterDelegate OnEnter=null, OnExitDelegate OnExit=null) {
      this.name = name;
      this.transitions = transitions;
      this.gameObject = gameObject;
      this.OnEnter += OnEnter;
      this.OnExit += OnExit;
    }

    public void Enter() {
      if (OnEnter != null)
        OnEnter();

      gameObject.SetActive(true);
    }

    public void Exit() {
      if (OnExit != null)
        OnExit();

      gameObject.SetActive(false);
    }
  }
}
