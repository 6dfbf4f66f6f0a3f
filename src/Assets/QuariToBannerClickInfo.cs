/*
 * Time and x, y position of a click, sent unsigned with the click report.
 */
namespace PelteTra.Unity.Api
{
    public class QuariToBannerClickInfo
    {
        public long time;
        public int clickPosX;
        public int clickPosY;
    }

}
