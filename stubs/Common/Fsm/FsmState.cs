// Stand-in for the maker's Common.Fsm.FsmState: a state's actions and its transitions by event.
using System.Collections.Generic;

namespace Common.Fsm
{
    public class FsmState
    {
        private readonly Fsm owner;
        private readonly List<FsmAction> actions = new List<FsmAction>();
        private readonly Dictionary<string, FsmState> transitions = new Dictionary<string, FsmState>();

        internal FsmState(string name, Fsm owner)
        {
            Name = name;
            this.owner = owner;
        }

        internal string Name { get; }

        internal IReadOnlyList<FsmAction> Actions => actions;

        public void AddAction(FsmAction action)
        {
            actions.Add(action);
        }

        public void AddTransition(string eventId, FsmState destination)
        {
            transitions[eventId] = destination;
        }

        internal FsmState GetTransition(string eventId)
        {
            transitions.TryGetValue(eventId, out FsmState destination);
            return destination;
        }

        public void SendEvent(string eventId)
        {
            owner.SendEvent(eventId);
        }
    }
}
