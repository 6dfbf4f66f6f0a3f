/*
 * Supplies two strings: an id and the name of a prefab.
 */
namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    public interface IIslandSpawnable
    {
        string GetId();

        string GetPrefabName();
    }
}
