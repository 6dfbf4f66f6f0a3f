// Stand-in for the Unity engine: UnityEngine.UI.Graphic.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        private static Material _defaultMaterial;

        private Material _material;
        private Coroutine _fade;

        public virtual Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public bool raycastTarget { get; set; } = true;

        // The graphic's own material, or the UI default shared by all graphics.
        public virtual Material material
        {
            get
            {
                if (_material != null)
                {
                    return _material;
                }
                if (_defaultMaterial == null)
                {
                    _defaultMaterial = new Material { name = "Default UI Material" };
                }
                return _defaultMaterial;
            }
            set { _material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                // Unity adds a CanvasRenderer alongside every Graphic through RequireComponent,
                // but this stub adds one only when this property is first read.
                CanvasRenderer renderer = GetComponent<CanvasRenderer>();
                if (renderer == null)
                {
                    renderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return renderer;
            }
        }

        // Fades the canvas renderer's alpha to the target over the duration, a step each frame.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (_fade != null)
            {
                this.StopCoroutine(_fade);
                _fade = null;
            }
            if (duration <= 0f || !this.isActiveAndEnabled)
            {
                canvasRenderer.SetAlpha(alpha);
                return;
            }
            _fade = this.StartCoroutine(Fade(canvasRenderer.alpha, alpha, duration, ignoreTimeScale));
        }

        private IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                yield return null;
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                canvasRenderer.SetAlpha(from + (to - from) * System.Math.Min(1f, elapsed / duration));
            }
            _fade = null;
        }
    }
}
