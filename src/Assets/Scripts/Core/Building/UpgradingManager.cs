/*
 * Empty component with no fields or behaviour.
 */
using UnityEngine;

namespace Core.Building
{
    public class UpgradingManager : MonoBehaviour
    {
    }
}
