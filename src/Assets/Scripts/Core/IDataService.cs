namespace Core
{
    // A source of a config's data.
    public interface IDataService<T>
    {
        T GetData();
    }
}
