// Stand-in for GoapBrain's GoapBrain.GoapAgent: the agent an action runs for (the planner is not rebuilt).
namespace GoapBrain
{
    public class GoapAgent
    {
    }
}
