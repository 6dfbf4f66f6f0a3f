/*
 * Holds the two hand anchor transforms and can strip every object parented under them, destroying
 * whatever each hand carried.
 */
using UnityEngine;


public class ModelController : EnvironmentObject {



    public Transform leftHand;
    public Transform rightHand;

    public void UnequipAll()
    {
        foreach (Transform child in leftHand)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in rightHand)
        {
            Destroy(child.gameObject);
        }
    }
}
