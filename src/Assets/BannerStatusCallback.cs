/*
 * Delegate type for banner callbacks that report a true or false status.
 */
namespace PelteTra.Unity.Api
{
    public delegate void BannerStatusCallback(bool status);

}
