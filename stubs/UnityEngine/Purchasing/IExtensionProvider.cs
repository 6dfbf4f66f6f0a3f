// Stand-in for Unity Purchasing: UnityEngine.Purchasing.IExtensionProvider (the game uses none of the store extensions).
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
    }
}
