/*
 * Result of a show report: on success, token holds the reply's result.token. The string
 * constructor leaves success false, so it carries an error message instead.
 */
namespace PelteTra.Unity.Api
{
    public class QuariToBannerShowRequestData
    {
        public bool success;
        public string error;
        public string v;
        public string token;

        public QuariToBannerShowRequestData()
        {

        }

        public QuariToBannerShowRequestData(bool success)
        {
            this.success = success;
        }

        public QuariToBannerShowRequestData(string error)
        {
            this.error = error;
        }
    }

}
