// Stand-in for the Unity engine: UnityEngine.ISerializationCallbackReceiver (called around Instantiate's copy).
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
