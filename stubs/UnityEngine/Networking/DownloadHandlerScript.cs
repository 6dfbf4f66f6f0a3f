// Stand-in for the Unity engine: UnityEngine.Networking.DownloadHandlerScript (the overridable steps of a download;
// there is no network, so nothing calls them here).
namespace UnityEngine.Networking
{
    public class DownloadHandlerScript
    {
        public DownloadHandlerScript()
        {
        }

        public DownloadHandlerScript(byte[] preallocatedBuffer)
        {
        }

        protected virtual byte[] GetData()
        {
            return null;
        }

        protected virtual bool ReceiveData(byte[] data, int dataLength)
        {
            return true;
        }

        protected virtual void CompleteContent()
        {
        }

        protected virtual void ReceiveContentLength(int contentLength)
        {
        }
    }
}
