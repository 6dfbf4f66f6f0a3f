using UnityEngine;

namespace Core.Character.AI
{
    // The scripted mind of the tutorial's humanoid: it has no aggression of its own and is switched off when it dies.
    public class HumanoidTutorInput : MonoBehaviour
    {
    }
}
