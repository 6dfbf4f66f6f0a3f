/*
 * A Unity component whose Start and Update callbacks are both empty.
 */
using UnityEngine;

public class LightHouseIsland : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
