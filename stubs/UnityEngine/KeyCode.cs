// Stand-in for Unity's UnityEngine.KeyCode: the keys src uses.
namespace UnityEngine
{
    public enum KeyCode
    {
        F = 102
    }
}
