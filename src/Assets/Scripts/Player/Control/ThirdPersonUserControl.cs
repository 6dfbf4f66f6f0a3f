using UnityEngine;

namespace Control
{
    /// <summary>
    /// The older game's third-person control of the player's character.
    /// </summary>
    public class ThirdPersonUserControl : MonoBehaviour
    {
        public static ThirdPersonUserControl instance;

        public ThirdPersonCharacter m_Character;

        private void Awake()
        {
            instance = this;
        }
    }
}
