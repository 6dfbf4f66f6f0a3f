/*
 * Once at Start, adds a random tilt of up to 0.1 degrees on each local axis on top of the current
 * local rotation.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Core.Building
{
    public class SimpleRotator : MonoBehaviour
    {
        private void Start()
        {
            Vector3 eulerAngles = Vector3.zero;
            eulerAngles.x = Random.Range(-0.1f, 0.1f);
            eulerAngles.y = Random.Range(-0.1f, 0.1f);
            eulerAngles.z = Random.Range(-0.1f, 0.1f);

            transform.localEulerAngles += eulerAngles;
        }
    }
}
