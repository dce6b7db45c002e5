// Stand-in for the maker's Common.Fsm.Fsm: a finite state machine of named states whose actions run on enter and update.
using System.Collections.Generic;
using UnityEngine;

namespace Common.Fsm
{
    public class Fsm
    {
        private readonly string name;
        private readonly bool debug;
        private readonly Dictionary<string, FsmState> states = new Dictionary<string, FsmState>();
        private FsmState currentState;

        public Fsm(string name, bool debug)
        {
            this.name = name;
            this.debug = debug;
        }

        public FsmState AddState(string stateName)
        {
            FsmState state = new FsmState(stateName, this);
            states.Add(stateName, state);
            return state;
        }

        public void Start(string stateName)
        {
            ChangeToState(states[stateName]);
        }

        public FsmState GetCurrentState()
        {
            return currentState;
        }

        public void Update()
        {
            if (currentState == null)
            {
                return;
            }

            FsmState state = currentState;
            IReadOnlyList<FsmAction> actions = state.Actions;
            for (int i = 0; i < actions.Count; ++i)
            {
                actions[i].OnUpdate();
                if (currentState != state)
                {
                    // The action moved the machine to another state.
                    return;
                }
            }
        }

        // An event that the current state has no transition for is ignored.
        public void SendEvent(string eventId)
        {
            if (currentState == null)
            {
                return;
            }

            FsmState next = currentState.GetTransition(eventId);
            if (next != null)
            {
                ChangeToState(next);
            }
        }

        private void ChangeToState(FsmState state)
        {
            if (debug)
            {
                Debug.Log(name + ": " + state.Name);
            }

            currentState = state;
            IReadOnlyList<FsmAction> actions = state.Actions;
            for (int i = 0; i < actions.Count; ++i)
            {
                actions[i].OnEnter();
                if (currentState != state)
                {
                    // The action moved the machine to another state.
                    return;
                }
            }
        }
    }
}
