/*
 * Delegate type for event handlers receiving one Unity Material and returning nothing.
 */
using UnityEngine;

namespace GameEvents
{
    public delegate void MaterialHandler(Material material);
}
