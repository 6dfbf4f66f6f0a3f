// Stand-in for the DOTween plug-in (Demigiant): the easing functions behind DG.Tweening.Ease.
namespace DG.Tweening
{
    internal static class EaseCurve
    {
        public static float Evaluate(Ease ease, float position)
        {
            if (position <= 0f)
            {
                return 0f;
            }
            if (position >= 1f)
            {
                return 1f;
            }

            switch (ease)
            {
                case Ease.OutQuad:
                    return -position * (position - 2f);
                default:
                    return position;
            }
        }
    }
}
