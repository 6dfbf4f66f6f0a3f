/*
 * Attaches a minimap marker to its GameObject. On Start it builds the marker's UI element under
 * the minimap, binds it to this transform, registers it with the minimap singleton and, if
 * flagged, makes it the origin. Disabling the object unregisters and deletes the marker; Reset
 * replays both steps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniMap
{
    public class MiniMapReceiver : MonoBehaviour
    {
        [SerializeField]
        public MiniMapUnit _mapUnit = new MiniMapUnit();
        [SerializeField]
        public bool _isOrigin;
        [SerializeField]
        private float _rotationOffset;

        private MiniMapMain _mapMain
        {
            get
            {
                return MiniMapMain.Instance;
            }
        }

        private static Dictionary<string, Sprite> _minimapAtlas;

        private void Start()
        {
            _mapUnit.CreateRectTrans(_mapMain.transform, _mapMain._materialForMiniMapUnit, _mapMain.Center, _mapMain.Radius);
            _mapUnit.SetTrans(transform);
            if (_isOrigin)
            {
                _mapMain.SetNewOrigin(_mapUnit);
            }
            _mapMain.AddToMarkersList(_mapUnit);
        }

        private void OnDisable()
        {
            RemoveMarker();
        }

        public void RemoveMarker()
        {
            _mapUnit.DeleteRectTrans();
            // Unity's null check also treats a destroyed minimap as null, so teardown after the
            // minimap is gone only deletes the marker.
            if (_mapMain != null)
                _mapMain.RemoveFromMarkersList(_mapUnit);
        }

        public void UnenablePointer()
        {
            _mapUnit.UnenablePointer();
        }

        public void Reset()
        {
            OnDisable();
            _mapUnit.CreateRectTrans(_mapMain.transform, _mapMain._materialForMiniMapUnit, _mapMain.Center, _mapMain.Radius);
            _mapUnit.SetTrans(transform);
            if (_isOrigin)
            {
                _mapMain.SetNewOrigin(_mapUnit);
            }
            _mapMain.AddToMarkersList(_mapUnit);
        }

        public static Sprite GetMiniMapSprite(string name)
        {
            if (_minimapAtlas == null)
            {
                // Loaded once and cached in a static dictionary keyed by sprite name; two sprites
                // with the same name make Add throw, and an unknown name returns null.
                Sprite[] atlases = Resources.LoadAll<Sprite>("Atlasses/minimapAtlas");
                _minimapAtlas = new Dictionary<string, Sprite>();
                foreach (var atlas in atlases)
                {
                    _minimapAtlas.Add(atlas.name, atlas);
                }
            }
            return _minimapAtlas.ContainsKey(name) ? _minimapAtlas[name] : null;
        }
    }
}
