/*
 * Delegate type for banner callbacks that take no arguments.
 */
namespace PelteTra.Unity.Api
{
    public delegate void BannerCallback();

}
