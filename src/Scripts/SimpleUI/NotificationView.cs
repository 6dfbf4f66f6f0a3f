/*
 * Fades a label, an icon and a background to their target alphas with DOTween tweens whose id is
 * this GameObject, and slides a transform from a start offset to its local origin. After a delay,
 * the three elements fade back out. IsShowing covers the time from Show until the background
 * fade-out completes, and Cancel ends it at once.
 */
using DG.Tweening;
using TMPro;
using UI.PlayerControls;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI
{
    public class NotificationView : MonoBehaviour
    {
        [SerializeField] private Transform _transformToMove;
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _bgImage;
        /// <summary>
        /// These are the alphas reached at the end of the fade-in. The colours' RGB values are kept
        /// as they are.
        /// </summary>
        [SerializeField, Range(0,1)] private float _labelShowedAlpha;
        [SerializeField, Range(0,1)] private float _bgImageShowedAlpha;
        [SerializeField, Range(0,1)] private float _iconShowedAlpha;
        public bool IsShowing {get; private set; }
        private void Awake()
        {
            SetDefaultSettings();
        }

        /// <summary>
        /// Zeroes only the alpha channels. If no transform is assigned, it falls back to this
        /// object's own transform.
        /// </summary>
        private void SetDefaultSettings()
        {
            _label.color = new Color(_label.color.r,_label.color.g,_label.color.b,0);
            _bgImage.color = new Color(_bgImage.color.r,_bgImage.color.g,_bgImage.color.b,0);
            _icon.color = new Color(_icon.color.r,_icon.color.g,_icon.color.b,0);
            if (_transformToMove == null)
            {
                _transformToMove = transform;
            }
        }


        public void Show(NotificationViewData data,string text, Sprite icon = null)
        {
            gameObject.SetActive(true);
            // Kills the tweens with this GameObject as their id, so a repeated Show restarts the
            // fades instead of stacking them.
            DOTween.Kill(gameObject);
            _label.text = text;
            SetDefaultSettings();
            IsShowing = true;
            _icon.sprite = icon;
            _icon.gameObject.SetActive(icon!=null);
            _transformToMove.localPosition = data.MovementStartPos;
            DOTween.ToAlpha(()=>_label.color, color => _label.color = color, _labelShowedAlpha, data.ShowTime).SetId(gameObject);
            DOTween.ToAlpha(()=>_bgImage.color, color => _bgImage.color = color, _bgImageShowedAlpha, data.ShowTime).SetId(gameObject);
            DOTween.ToAlpha(()=>_icon.color, color => _icon.color = color, _iconShowedAlpha, data.ShowTime).SetId(gameObject);
            // Each fade-out begins DelayTime seconds after Show and lasts HideTime. For example, a
            // delay of 2 and a hide time of 0.5 leave the view invisible at 2.5 seconds.
            DOTween.ToAlpha(()=>_label.color, color => _label.color = color, 0, data.HideTime).SetDelay(data.DelayTime).SetId(gameObject);
            DOTween.ToAlpha(()=>_icon.color, color => _icon.color = color, 0, data.HideTime).SetDelay(data.DelayTime).SetId(gameObject);
            // Only the background fade-out's completion clears IsShowing.
            DOTween.ToAlpha(()=>_bgImage.color, color => _bgImage.color = color, 0, data.HideTime).SetDelay(data.DelayTime).OnComplete(() =>
            {
                IsShowing = false;
                gameObject.SetActive(true);
            }).SetId(gameObject);
            
            // The view slides from MovementStartPos to its local origin over MovementTime.
            _transformToMove.DOLocalMove(Vector3.zero, data.MovementTime);
        }

        /// <summary>
        /// Does nothing unless the view is showing. It zeroes the alphas, snaps to the origin and
        /// deactivates the object without animation.
        /// </summary>
        public void Cancel()
        {
            if (IsShowing)
            {
                DOTween.Kill(gameObject);
                SetDefaultSettings();
                _transformToMove.localPosition = Vector3.zero;
                IsShowing = false;
                gameObject.SetActive(false);
            }
        }
    }
}
