/*
 * A placeable pot whose Warm value rises by 1 each second while a fire is near, as set through
 * SetWarming. Heating runs in one coroutine tracked in _warming. Place restarts it; a player
 * entering the trigger starts it with Warm at 20 if none is running; disabling stops it. Player
 * trigger entry and exit are broadcast through static events that carry the pot.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using PG.Interfaces.Survival;
using GALMEZA.Reusable;

namespace GameCook {
    public class CookingPot : MonoBehaviour, GameItems.PlaceAble, IWarm {

        public static event CookingPotHandler onCookingTriggerEnter; 
        public static event CookingPotHandler onCookingTriggerExit;

        private readonly List<GameFire> fire = new List<GameFire>();

        private IEnumerator _warming;

        public bool isFireNear = false;
        public float maxTemperature = 300f;

        public RangedFloatValue Warm { get; set; } = new RangedFloatValue();

        public void SetWarming(bool state)
        {
            isFireNear = state;
        }

        /// <summary>
        /// Deactivating and reactivating runs OnDisable, which stops and clears any running warm-up
        /// before a fresh one starts here; Warm is not reset.
        /// </summary>
        public void Place(bool isFromSave = false) {
            Debug.Log ("Place");
      
            gameObject.SetActive (false);
            gameObject.SetActive (true);

            _warming = Warming();
            StartCoroutine(_warming);
        }

        /// <summary>
        /// Loops until stopped and checks for fire on every tick, so SetWarming(false) pauses
        /// heating without ending the coroutine.
        /// </summary>
        private IEnumerator Warming(){
            while (true) {
                yield return new WaitForSeconds (1f);
				if (isFireNear) {
					Warm.CurrentValue += 1f;
				}
            }
        }
			
        private void OnTriggerEnter(Collider _collider){
            if (_collider.CompareTag("Player")) {
                OnCookingTriggerEnter(this);
                // Only the first player entry after enabling resets Warm to 20; later entries
                // while the coroutine runs leave it unchanged.
                if (_warming == null) {
                    _warming = Warming ();
                    StartCoroutine (_warming);
                    Warm.CurrentValue = 20f;
                }
            }
        }

        private void OnTriggerExit(Collider _collider){
            if (_collider.CompareTag("Player")) {
                OnCookingTriggerExit(this);
            }
        }


        private void OnDisable()
        {
            if (_warming != null)
            {
                StopCoroutine(_warming);
                _warming = null;
            }
        }

        /// <summary>
        /// Static raisers that invoke the events only when they have subscribers.
        /// </summary>
        public static void OnCookingTriggerEnter(CookingPot e){
            if (onCookingTriggerEnter != null)
                onCookingTriggerEnter(e);
        }

        public static void OnCookingTriggerExit(CookingPot e){
            if (onCookingTriggerExit != null)
                onCookingTriggerExit(e);
        }
    }

}
