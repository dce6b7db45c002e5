using System.Xml;
using Common.Xml;

namespace Game
{
    public interface IAcademiaSerializable
    {
        void Serialize(XmlWriter writer);

        void Deserialize(SimpleXmlNode node);
    }
}
