/*
 * Result of a click report, either read by JsonUtility from the reply or built locally. The string
 * constructor leaves success false, so it marks a failure carrying a message.
 */
namespace PelteTra.Unity.Api
{
    public class QuariToBannerClickRequestData
    {
        public bool success;
        public string error;
        public string v;

        public QuariToBannerClickRequestData()
        {

        }

        public QuariToBannerClickRequestData(bool success)
        {
            this.success = success;
        }

        public QuariToBannerClickRequestData(string error)
        {
            this.error = error;
        }
    }

}
