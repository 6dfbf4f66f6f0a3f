/*
 * Component holding a character's movement and attack settings for other components to read.
 */
using UnityEngine;

namespace Core.Character
{
    public class CharacterStats : MonoBehaviour
    {
        public MoveStats MoveStats;
        public AttackStats AttackStats;
    }
}
