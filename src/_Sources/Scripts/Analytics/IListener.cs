/*
 * Declares no members; implementers share nothing but this type.
 */
namespace Analytics
{
    public interface IListener
    {
    }
}
