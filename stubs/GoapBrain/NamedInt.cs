// Stand-in for GoapBrain's GoapBrain.NamedInt: a named int variable of an agent.
namespace GoapBrain
{
    public class NamedInt
    {
        public int Value { get; set; }
    }
}
