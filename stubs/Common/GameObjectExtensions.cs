// Stand-in for the maker's Common GameObject extensions: activate and deactivate.
using UnityEngine;

namespace Common
{
    public static class GameObjectExtensions
    {
        public static void Activate(this GameObject self)
        {
            self.SetActive(true);
        }

        public static void Deactivate(this GameObject self)
        {
            self.SetActive(false);
        }
    }
}
