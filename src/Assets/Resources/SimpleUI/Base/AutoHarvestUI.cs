/*
 * Lets a button release toggle the player's auto-harvester and spins an icon while it is on. Init
 * polls once per frame until an object tagged Player has a PlayerAutoHarvester among its children,
 * inactive ones included; until then Update does nothing.
 */
using Core.Character.InputSpace;
using System.Collections;
using UnityEngine;

namespace SimpleUI
{
    public class AutoHarvestUI : MonoBehaviour
    {
        [SerializeField] Transform _rotationImage;
        [SerializeField] float _rotationSpeed = 3f;

        PlayerAutoHarvester _playerHarvester;

        void OnEnable()
        {
            StartCoroutine(Init());
        }

        private void Start()
        {

        }

        /// <summary>
        /// Yields before each search, so the first lookup runs the frame after enabling; once the
        /// harvester is found, later re-enables end the loop at once.
        /// </summary>
        IEnumerator Init()
        {
            while (_playerHarvester == null)
            {
                yield return null;

                GameObject player = GameObject.FindGameObjectWithTag("Player");

                if (player != null)
                {
                    _playerHarvester = player.GetComponentInChildren<PlayerAutoHarvester>(true);
                }
            }
        }

        private void Update()
        {
            if (_playerHarvester == null)
                return;

            // Turning the component off is what stops auto-harvest, and the icon stops spinning in
            // the same frame.
            if (CustomInput.CustomButton.AllButtons1["AutoHarvest"].GetButtonUp())
            {
                _playerHarvester.enabled = !_playerHarvester.enabled;
            }

            if (!_playerHarvester.enabled)
                return;

            _rotationImage.localRotation *= Quaternion.Euler(Vector3.forward * _rotationSpeed * Time.deltaTime);
        }
    }
}
