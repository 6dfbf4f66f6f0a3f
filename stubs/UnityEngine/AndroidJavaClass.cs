// Stand-in for the Unity engine: UnityEngine.AndroidJavaClass. There is no Java runtime here: every static
// field reads as its type's default.
namespace UnityEngine
{
    public class AndroidJavaClass
    {
        public AndroidJavaClass(string className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }
    }
}
