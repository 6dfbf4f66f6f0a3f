// Stand-in for DevToDev: DevToDev.AccrualType, how currency was gained.
namespace DevToDev
{
    public enum AccrualType
    {
        Earned
    }
}
