/*
 * Top-level fields of the load reply; the downloader reads only success.
 */
namespace PelteTra.Unity.Api
{
    public class QuariToBannerLoadRequestData
    {
        public bool success;
        public int error;
        public string v;
        public string result;
    }

}
