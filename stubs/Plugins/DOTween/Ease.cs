// Stand-in for the DOTween plug-in (Demigiant): DG.Tweening.Ease, the easing curves of a tween.
namespace DG.Tweening
{
    /// <summary>
    /// Only two curves exist here; DOTween's Ease has many more.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad
    }
}
