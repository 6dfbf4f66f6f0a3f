/*
 * Shows a countdown marker over the island where the player's corpse lies, for as long as
 * IslandObjectsModule reports die info and seconds left. When either runs out, it hides the
 * content, drops the follow target and removes the shared map pointer. Otherwise it fills in the
 * timer and resolves the island and the pointer once each. It then tracks the island in screen
 * space every frame.
 */
using ConcreteSharedLogic.src;
using DarkTonic.MasterAudio;
using I2.Loc;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using TMPro;
using UnityEngine;

namespace Core.GlobalMap
{
    public class DeathIndicator : MonoBehaviour
    {
        /// <summary>
        /// Static, so a single pointer is shared and kept between frames; null means none is shown.
        /// </summary>
        public static GlobalMapObjectPointer Pointer { get; private set; }

        [SerializeField]
        private GameObject _content;

        [SerializeField]
        private TextMeshProUGUI _timer;

        [SerializeField]
        private Sprite _deathIcon;

        private IslandObjectsModule _islandObjectsModule;

        [SerializeField]
        private Vector3 _offset;

        private Transform _parent;
        private Transform _followTransform;
        private float _scaleFactor;

        private void Start()
        {
            _scaleFactor = GetComponentInParent<Canvas>().scaleFactor;

            _parent = transform.parent;
        }

        private void Update()
        {
            // The module is fetched on the first Update rather than in Start.
            if(_islandObjectsModule == null)
            {
                _islandObjectsModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<IslandObjectsModule>();
            }

            var dieInfo = _islandObjectsModule.GetDieInfo();

            if (dieInfo == null || _islandObjectsModule.GetSecondsForCorpAlive() <= 0)
            {
                _content.SetActive(false);
                transform.SetParent(_parent);
                _followTransform = null;

                if(Pointer != null)
                {
                    Pointer.Remove();
                    Pointer = null;
                }
                return;
            }

            _content.SetActive(true);

            var minutes = (_islandObjectsModule.GetSecondsForCorpAlive() / 60).ToString();
            var seconds = (_islandObjectsModule.GetSecondsForCorpAlive() % 60).ToString("00");
            // The home location shows an infinity sign; anywhere else, an integer count of 125
            // seconds reads 2:05.
            _timer.text = dieInfo.IslandName == "HomeLocation" ? "∞" : $"{minutes}:{seconds}" ;

            if (_followTransform == null)
            {
                _followTransform = TravelManager.instance.GetIslandByName(AreaIsland.IslandNamesToSceneMap[dieInfo.IslandName]).transform;
            }

            if(Pointer == null)
            {
                Pointer = GlobalMapObjectPointer.Get();
                Pointer.SetPointer(TravelManager.instance.GetIslandByName(AreaIsland.IslandNamesToSceneMap[dieInfo.IslandName]).transform, _deathIcon, new Vector3(0, 3, 0));
            }

            if(_followTransform != null)
                transform.position = Camera.main.WorldToScreenPoint(_followTransform.position) + (_offset * _scaleFactor);
        }
    }
}
