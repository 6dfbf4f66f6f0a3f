// Stand-in for I2 Localization: the namespace I2.Loc, which src/ only imports; this empty type gives it a member.
namespace I2.Loc
{
    public static class LocalizationManager
    {
    }
}
