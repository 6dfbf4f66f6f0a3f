/*
 * A component for pooled effects that ties the reserved flag to the GameObject's active state:
 * reserved objects are active and returned ones are inactive.
 */
using UnityEngine;

namespace Effects
{
    public class EffectPoolObject : MonoBehaviour
    {
        public bool IsReserved { get; set; }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public void Reserve()
        {
            SetActive(true);
            IsReserved = true;
        }

        public void RemoveReserve()
        {
            SetActive(false);
            IsReserved = false;
        }
    }
}
