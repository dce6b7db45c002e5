// Stand-in for the maker's Common.Fsm.Action.TimedWaitAction: counts game time (Time.deltaTime per update) and sends its finish event after the wait.
using UnityEngine;

namespace Common.Fsm.Action
{
    public class TimedWaitAction : FsmAction
    {
        private readonly string finishEvent;
        private float waitTime;
        private float elapsed;

        // The time reference name (the game's timeline) is not modelled: game time is Unity's Time.
        public TimedWaitAction(FsmState owner, string timeReferenceName, string finishEvent) : base(owner)
        {
            this.finishEvent = finishEvent;
        }

        public void Init(float waitTime)
        {
            this.waitTime = waitTime;
            elapsed = 0;
        }

        public override void OnEnter()
        {
            elapsed = 0;
        }

        public override void OnUpdate()
        {
            elapsed += Time.deltaTime;
            if (elapsed >= waitTime)
            {
                Owner.SendEvent(finishEvent);
            }
        }
    }
}
