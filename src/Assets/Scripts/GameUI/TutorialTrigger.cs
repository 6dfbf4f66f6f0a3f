/*
 * Raises the static tutorialEnd event each time a Player-tagged collider leaves this trigger.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    public static System.Action tutorialEnd;
    private void OnTriggerExit(Collider _collider)
    {
        if (_collider.CompareTag("Player"))
        {
            if(tutorialEnd != null) tutorialEnd();
        }
    }
}
