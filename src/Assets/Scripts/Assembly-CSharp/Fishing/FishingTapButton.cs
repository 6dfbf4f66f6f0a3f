/*
 * Tap target for the hook-setting step. On enable it sits at its parent's origin while the fishing
 * tutorial is active, and at a random local position otherwise. A tap hides the tip and raises the
 * static pull event; Retip shows the tip again one second later and, because it calls SetTip,
 * keeps re-showing it every second.
 */
using System;
using GALMEZA.Patterns;
using UnityEngine;
using System.Collections;

namespace Fishing
{
    public class FishingTapButton : MonoBehaviour {

        [SerializeField] private Transform rotateImage;
        [SerializeField] private GameObject tip;
        /// <summary>
        /// x..y is the horizontal range and z..w the vertical range used by Randomize.
        /// </summary>
        [SerializeField] private Vector4 randVector2;
        private Transform _transform;
        /// <summary>
        /// Caches the GameObject's transform on first access.
        /// </summary>
        private Transform transform {
            get {
                return _transform ?? (_transform = this.gameObject.transform);
            }
        }
        private IEnumerator retip;
        private void OnEnable () {
            if (Singleton<FishingSystem>.Instance.IsFishTutorualActive) {
                transform.localPosition = Vector3.zero;
            } else {
                Randomize();
            }
        }
        public static event Action pull;
        public void Pull() {
            SetTip(false);
            if (pull != null)
            {
                pull();
            }
        }

        /// <summary>
        /// Restarts the one-second timer on every call, so only one Retip runs at a time.
        /// </summary>
        public void SetTip(bool state) {
            tip.SetActive(state);
            if (retip != null) {
                StopCoroutine(retip);
            }
            retip = Retip();
            StartCoroutine(retip);
        }

        private IEnumerator Retip() {
            yield return new WaitForSeconds(1f);
            SetTip(true);
        }
        private void Randomize() {
            transform.localPosition = new Vector3(
    UnityEngine.Random.Range(randVector2.x, randVector2.y), 
                UnityEngine.Random.Range(randVector2.z, randVector2.w)
            );
        }
    }
}
