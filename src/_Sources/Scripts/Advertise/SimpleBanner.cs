namespace Advertise
{
    using GALMEZA.Patterns;
    using UnityEngine.Advertisements;

    /// <summary>
    /// The short ad shown after a reward that helped the player craft, when the ad network has one ready.
    /// </summary>
    public class SimpleBanner : Singleton<SimpleBanner>
    {
        private const string PLACEMENT_ID = "video";

        public void Show()
        {
            if (Advertisement.IsReady(PLACEMENT_ID))
            {
                Advertisement.Show(PLACEMENT_ID);
            }
        }
    }
}
