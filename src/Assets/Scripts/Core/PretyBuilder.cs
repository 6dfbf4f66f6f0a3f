/*
 * Over about one second from Start it ramps the material's _preBuildBlend from 0 to 1, with Lerp
 * clamping overshoot to 1, then deactivates the object.
 */
using System.Collections;
using UnityEngine;

namespace Core.Building
{
    public class PretyBuilder : MonoBehaviour
    {
        private IEnumerator Start()
        {
            MeshRenderer rend = GetComponent<MeshRenderer>();
            float time = 0;
            while (time <= 1)
            {
                time += Time.deltaTime;
                rend.material.SetFloat("_preBuildBlend", Mathf.Lerp(0, 1, time));
                yield return null;
            }

            gameObject.SetActive(false);
        }
    }
}
