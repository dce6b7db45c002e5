/*
 * Immutable string wrapper, the parameter type of GET_OBJECT_COUNT.
 */
namespace Game
{
    public readonly struct ObjectName
    {
        public readonly string objectName;

        public ObjectName(string objectName)
        {
            this.objectName = objectName;
        }
    }
}
