// Stand-in for the maker's Common.Fsm.Action.FsmDelegateAction: an action that calls a delegate when its state is entered.
namespace Common.Fsm.Action
{
    public class FsmDelegateAction : FsmAction
    {
        private readonly System.Action<FsmState> onEnter;

        public FsmDelegateAction(FsmState owner, System.Action<FsmState> onEnter) : base(owner)
        {
            this.onEnter = onEnter;
        }

        public override void OnEnter()
        {
            onEnter(Owner);
        }
    }
}
