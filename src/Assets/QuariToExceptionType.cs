/*
 * Kinds of error the QuariTo canvas can show as text.
 */
namespace PelteTra.Unity.Api
{
    public enum QuariToExceptionType
    {
        WRONG_SDK_VERSION
    }

}
