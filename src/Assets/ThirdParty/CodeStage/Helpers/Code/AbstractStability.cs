/*
 * Base component for anything that exposes a stability value to neighbouring raycasts.
 */
using UnityEngine;

namespace Core.Building
{
    public abstract class AbstractStability : MonoBehaviour
    {
        public abstract float GetStability();
    }
}
