// Stand-in for GoapBrain's GoapBrain.GoapResult: how an atom action's step ended.
namespace GoapBrain
{
    public enum GoapResult
    {
        SUCCESS,
        FAIL
    }
}
