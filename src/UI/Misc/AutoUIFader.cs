/*
 * Fades a set of UI Graphics between a minimum and a maximum alpha, either when started by hand or
 * automatically on Start or OnEnable. Each fade uses CrossFadeAlpha on real time and turns off
 * raycast blocking while it runs. When the fade ends, a Graphic blocks raycasts again only if its
 * target alpha is above zero. The timed overloads store their time and alpha in the fields, so
 * later plain Show and Hide calls reuse them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Misc
{
	public class AutoUIFader : MonoBehaviour
    {
		private enum StartType
		{
			Manual,
			OnStart,
			OnEnable
		}
		[SerializeField]
		private Graphic[] _targetViews;
		[SerializeField]
		private StartType _startType;
		[SerializeField]
		private float _fadeTime;
		[SerializeField]
		private float _min_alpha;
        [SerializeField]
        private float _max_alpha = 1;

		private IEnumerator _changeAlpha;
		#region MonoBehavior
		private void Start()
		{
			if(_startType == StartType.OnStart)
			{
				Show();
			}
		}
		private void OnEnable()
		{
			if(_startType == StartType.OnEnable)
			{
				Show();
			}
		}
		#endregion
		#region Methods
		[ContextMenu("Hide")]
		public void Hide()
		{
			// Stopping the running fade first stops an earlier fade from setting raycastTarget
			// after this one has started.
			StopAllCoroutines();
			_changeAlpha = ChangeAlpha(_fadeTime, _min_alpha);
			StartCoroutine(_changeAlpha);
		}

		/// <summary>
		/// The immediate path sets only the renderer alpha. It neither cancels a running fade nor
		/// changes raycastTarget.
		/// </summary>
		public void Hide(bool immediate)
        {
            if(immediate)
            {
                foreach (Graphic canvas in _targetViews)
                {
                    canvas.canvasRenderer.SetAlpha(_min_alpha);
                }
            }
            else
            {
                Hide();
            }
        }

        public void Hide(float time)
		{
			_fadeTime = time;
			Hide();
		}

        public void Hide(float time, float targetValue)
        {
            _fadeTime = time;
            _min_alpha = targetValue;
            Hide();
        }

        [ContextMenu("Show")]
		public void Show()
		{
            StopAllCoroutines();
            _changeAlpha = ChangeAlpha(_fadeTime, _max_alpha);
			StartCoroutine(_changeAlpha);
		}

        public void Show(bool immediate)
        {
            if(immediate)
            {
                foreach (Graphic canvas in _targetViews)
                {
                    canvas.canvasRenderer.SetAlpha(_max_alpha);
                }
            }
            else
            {
                Show();
            }
        }
        public void Show(float time, float targetValue)
        {
            _fadeTime = time;
            _max_alpha = targetValue;
            Show();
        }

        public void Show(float time)
		{
			_fadeTime = time;
			Show();
		}
		#endregion

		/// <summary>
		/// CrossFadeAlpha ignores time scale, and the wait loop uses unscaled time to match. With a
		/// time of 0 the loop is skipped and raycasts are set in the same frame. For example, a 0.5
		/// s fade at 60 fps waits about 30 frames.
		/// </summary>
		private IEnumerator ChangeAlpha(float time, float targetValue)
		{
			foreach(Graphic view in _targetViews)
			{
				view.raycastTarget = false;
				view.CrossFadeAlpha(targetValue, time,true);
			}

			while(time > 0)
			{
				time -= Time.unscaledDeltaTime;
				yield return null;
			}
			foreach(Graphic view in _targetViews)
			{
				view.raycastTarget = targetValue > 0;
			}
		}
		#region Editor Service
		/// <summary>
		/// Editor helper that replaces the target list with every Graphic on this object and its
		/// children.
		/// </summary>
		[ContextMenu("Pick all graphic objects")]
		private void PickAllGraphicObjects()
		{
			Graphic[] items = GetComponentsInChildren<Graphic>();
			_targetViews = items;
		}
		#endregion
    }
}
