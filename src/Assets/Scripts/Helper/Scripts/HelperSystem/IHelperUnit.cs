/*
 * Each helper unit tells which kind of helper message it carries.
 */
namespace HelperSystem
{
    public interface IHelperUnit
    {
        HelperMessageType GetHelperMessageID();
    }
}
