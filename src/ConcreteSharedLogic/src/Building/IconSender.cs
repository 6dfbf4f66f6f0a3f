/*
 * Declares an empty component with no fields or behavior.
 */
namespace Core.Building
{
    using UnityEngine;

    public class IconSender : MonoBehaviour
    {
    }
}
