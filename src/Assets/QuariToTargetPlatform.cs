/*
 * Platforms QuariTo distinguishes: editor, Android, iOS, and any other.
 */
namespace PelteTra.Unity.Api
{
    public enum QuariToTargetPlatform
    {
        EDITOR,
        ANDROID,
        IOS,
        OTHER
    }

}
