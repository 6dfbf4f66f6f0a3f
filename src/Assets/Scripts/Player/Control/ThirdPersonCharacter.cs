using UnityEngine;

namespace Control
{
    /// <summary>
    /// The player's character that the third-person control moves, with its animator.
    /// </summary>
    public class ThirdPersonCharacter : MonoBehaviour
    {
        public Animator m_Animator;
    }
}
