/*
 * Polls once per second for the object tagged "Player", starting after the first one-second wait,
 * and caches its SharedLogicXP component. The coroutine ends as soon as one is found.
 */
using System.Collections;
using ConcreteSharedLogic.Modules;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;

namespace Core.Stats
{
    public class XPReceiver : MonoBehaviour
    {
        [SerializeField] private XPReason _experienceReason;

        private SharedLogicXP _sharedLogicXP;
        
        private IEnumerator Start()
        {
            while (_sharedLogicXP == null)
            {
                yield return new WaitForSeconds(1);
                var playerObj = GameObject.FindGameObjectWithTag("Player");

                if (playerObj != null)
                {
                    _sharedLogicXP = playerObj.GetComponent<SharedLogicXP>();
                }
            }
        }
    }
}
