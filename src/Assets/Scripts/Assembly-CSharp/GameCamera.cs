/*
 * Empty component; attaching it adds no behavior.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
}
