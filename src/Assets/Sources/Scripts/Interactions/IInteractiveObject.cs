/*
 * A marker interface with no members, for tagging interactive objects.
 */
namespace Core.Interactions
{
    public interface IInteractiveObject
    {
    }
}
