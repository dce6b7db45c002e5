// Stand-in for the maker's Common.Fsm.FsmAction: work a state does when entered and updated.
namespace Common.Fsm
{
    public abstract class FsmAction
    {
        protected FsmAction(FsmState owner)
        {
            Owner = owner;
        }

        protected FsmState Owner { get; }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }
    }
}
