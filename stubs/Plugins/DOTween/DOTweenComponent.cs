// Stand-in for the DOTween plug-in (Demigiant): DG.Tweening.Core.DOTweenComponent, the hidden object whose Update advances the tweens on the player loop.
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
