/*
 * An empty marker interface; implementing it adds no members.
 */
namespace ConcreteSharedLogic.src.Items
{
    public interface IUsable
    {
    }
}
