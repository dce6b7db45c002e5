// Stand-in for the maker's Common game variable store: reads StreamingAssets/GameVariables.xml once.
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Common
{
    internal static class GameVariables
    {
        private const string FILE_NAME = "GameVariables.xml";

        private static Dictionary<string, XmlElement> variables;

        internal static string GetValue(string name, string type)
        {
            if (variables == null)
            {
                Load();
            }

            if (!variables.TryGetValue(name, out XmlElement element))
            {
                throw new KeyNotFoundException("Game variable not found in " + FILE_NAME + ": " + name);
            }

            if (element.GetAttribute("type") != type)
            {
                throw new InvalidDataException("Game variable " + name + " is not of type " + type);
            }

            return element.GetAttribute("value");
        }

        private static void Load()
        {
            XmlDocument document = new XmlDocument();
            document.Load(Path.Combine(Application.streamingAssetsPath, FILE_NAME));

            Dictionary<string, XmlElement> loaded = new Dictionary<string, XmlElement>();
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("Variable"))
            {
                loaded[element.GetAttribute("name")] = element;
            }

            variables = loaded;
        }
    }
}
