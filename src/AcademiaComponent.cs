/*
 * MonoBehaviour base whose ResetStates does nothing unless overridden.
 */
using UnityEngine;

namespace Game
{
    public class AcademiaComponent : MonoBehaviour
    {
        public virtual void ResetStates()
        {
        }
    }
}
