// Stand-in for Unity's UnityEngine.SortingLayer: layer values in order of first use after "Default".
using System.Collections.Generic;

namespace UnityEngine
{
    public struct SortingLayer
    {
        private static readonly List<string> LAYER_NAMES = new List<string> { "Default" };

        public static int GetLayerValueFromName(string name)
        {
            int index = LAYER_NAMES.IndexOf(name);
            if (index < 0)
            {
                LAYER_NAMES.Add(name);
                index = LAYER_NAMES.Count - 1;
            }

            return index;
        }
    }
}
