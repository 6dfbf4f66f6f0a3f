/*
 * Drives a circular UI minimap: it measures its own RectTransform once in Awake, keeps a list of
 * marker units registered by receivers, and each frame repositions every marker relative to a
 * chosen origin unit. The instance is published through the static Instance field, which receivers
 * and the static screen-space helper read, so this component must awake before they use it. When
 * enabled, it also makes sure the main camera carries an origin receiver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniMap
{
    public class MiniMapMain : MonoBehaviour
    {
        [SerializeField]
        private float _scale = 5;

        [SerializeField]
        public Material _materialForMiniMapUnit;

        public Vector2 Center;
        public float Radius;
        public float ScaleFactor;
        [System.NonSerialized]
        public float SqrRadiusToShow;

        private List<MiniMapUnit> _units = new List<MiniMapUnit>();
        private MiniMapUnit _originUnit;
        private RectTransform _rectTrans;
        private Vector2 _offsetPos;

        public static MiniMapMain Instance;

        private void Awake()
        {
            // Must be assigned before RectTransformToScreenSpace runs below, because that helper
            // divides by Instance.ScaleFactor.
            Instance = this;

            _rectTrans = GetComponent<RectTransform>();
            ScaleFactor = transform.GetComponentInParent<Canvas>().scaleFactor;
            Center = RectTransformToScreenSpace(_rectTrans);
            Radius = _rectTrans.rect.width / 2;
            _offsetPos.x = _rectTrans.rect.width * 0.5f;
            _offsetPos.y = _rectTrans.rect.height * 0.5f;

            // Radius divided by the scale, then squared: a 100-unit radius at scale 5 gives 20,
            // then 400.
            SqrRadiusToShow = Radius / _scale;
            SqrRadiusToShow *= SqrRadiusToShow;
        }

        private void OnEnable()
        {
            StartCoroutine(CheckCamera());
        }

        private IEnumerator CheckCamera()
        {
            // Waits frame by frame until a camera tagged MainCamera exists.
            while (Camera.main == null)
            {
                yield return null;
            }
            if (Camera.main.gameObject.GetComponent<MiniMapReceiver>() == null)
            {
                var recv = Camera.main.gameObject.AddComponent<MiniMapReceiver>();
                // These fields are set after AddComponent but before the receiver's Start runs, so
                // Start registers it as the origin.
                recv._isOrigin = true;
                recv._mapUnit._sprite = MiniMapReceiver.GetMiniMapSprite("pers");
            }
        }

        private static Vector2 RectTransformToScreenSpace(RectTransform transform)
        {
            Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
            Vector2 output = (Vector2)transform.position - (size * 0.5f);
            output.x += -(float)Screen.width / 2;
            output.y += -(float)Screen.height / 2;
            output /= Instance.ScaleFactor;
            return output;
        }

        private void Update()
        {
            if (_originUnit == null)
                return;
            for (int i = 0; i < _units.Count; i++)
            {
                var item = _units[i];
                if (item == null)
                    continue;
                item.SetRectTrans(_originUnit, -_offsetPos, _scale);
            }
        }

        public void AddToMarkersList(MiniMapUnit unit)
        {
            _units.Add(unit);
        }

        public void RemoveFromMarkersList(MiniMapUnit unit)
        {
            _units.Remove(unit);
        }

        public void SetNewOrigin(MiniMapUnit unit)
        {
            _originUnit = unit;
        }
    }
}
