/*
 * Anything that can be taken out of the world by calling Remove.
 */
namespace Core.Building
{
    public interface IRemovable
    {
        void Remove();
    }
}
