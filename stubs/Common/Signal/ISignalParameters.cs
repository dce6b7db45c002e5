// Stand-in for the maker's Common.Signal.ISignalParameters: the named parameters a signal listener reads.
namespace Common.Signal
{
    public interface ISignalParameters
    {
        object GetParameter(string key);

        bool HasParameter(string key);
    }
}
