/*
 * Named values of any type, stored and read back by string key.
 */
namespace GALMEZA
{
    public interface IAspectable
    {
        T GetAspect<T>(string key);
        void SetAspect(string key, object value);
        bool ContainsAspect(string key);
        void RemoveAspect(string key);
    }
}
