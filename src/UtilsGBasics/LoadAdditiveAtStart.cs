/*
 * Loads the serialized scene name additively when Start runs.
 */
using UnityEngine;

public class LoadAdditiveAtStart : MonoBehaviour
{
    [SerializeField]
    string Name;

    void Start()
    {
        Application.LoadLevelAdditive(Name);
    }

}
