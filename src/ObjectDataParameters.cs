/*
 * String key-value parameters that are saved as "Entry" elements, each with "key" and "value"
 * attributes, and read back from the same form.
 */
using Common;
using Common.Xml;
using System.Collections.Generic;
using System.Xml;

namespace Game
{
  public class ObjectDataParameters : IAcademiaSerializable
  {
    private readonly Dictionary<string, string> paramMap = new Dictionary<string, string>();

    public void Add(string key, string value)
    {
      // Assigning an existing key overwrites its value.
      paramMap[key] = value;
    }

    public string Get(string key)
    {
      return paramMap.Find(key);
    }

    public void Clear()
    {
      paramMap.Clear();
    }

    #region IAcademiaSerializable Members

    public void Serialize(XmlWriter writer)
    {
      foreach (KeyValuePair<string, string> entry in paramMap)
      {
        writer.WriteStartElement("Entry");
        writer.WriteAttributeString("key", entry.Key);
        writer.WriteAttributeString("value", entry.Value);
        writer.WriteEndElement();
      }
    }

    public void Deserialize(SimpleXmlNode node)
    {
      foreach (SimpleXmlNode entry in node.Children)
      {
        // Child nodes with any other tag are ignored.
        if (!entry.TagName.EqualsFast("Entry"))
        {
          continue;
        }

        // Existing entries are not cleared first, so loaded keys are merged into the map and
        // replace any matching keys.
        Add(entry.GetAttribute("key"), entry.GetAttribute("value"));
      }
    }

    #endregion
  }
}
