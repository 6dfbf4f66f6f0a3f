/*
 * A base UI controller whose overridable SetState shows or hides its GameObject.
 */
using UnityEngine;

namespace GameUI
{
    public abstract class AbstractUIController : MonoBehaviour
    {
        public virtual void SetState(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
