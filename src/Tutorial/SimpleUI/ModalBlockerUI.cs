/*
 * Opens a hole over a target at its position, sized by koeff: 100 by 40 with 1.2 gives 120 by 48.
 */
using UnityEngine;

namespace SimpleUI
{
    public class ModalBlockerUI : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _hole;

        public void ActivateHole(RectTransform target, float koeff)
        {
            _hole.gameObject.SetActive(true);
            _hole.position = target.position;
            _hole.sizeDelta = target.rect.size * koeff;
        }
    }
}
