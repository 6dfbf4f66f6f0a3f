/*
 * Holds an inspector-set array of ChainUnit entries and does nothing else.
 */
using UnityEngine;

namespace IslandGeneration
{
    public class ChainManager : MonoBehaviour
    {
        [SerializeField] private ChainUnit[] _units;
    }
}
