// Stand-in for GoapBrain's GoapBrain.GoapAtomAction: one step of a GOAP action, started for an agent.
namespace GoapBrain
{
    public abstract class GoapAtomAction
    {
        public virtual GoapResult Start(GoapAgent agent)
        {
            return GoapResult.SUCCESS;
        }
    }
}
