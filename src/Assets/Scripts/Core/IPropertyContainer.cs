/*
 * Named values of any type, kept and read back by string key.
 */
namespace GALMEZA
{
    public interface IPropertyContainer
    {
        bool ContainsProperty(string key);
        T GetProperty<T>(string key);
        void RemoveProperty(string key);
        void SetProperty(string key, object value);
    }
}
