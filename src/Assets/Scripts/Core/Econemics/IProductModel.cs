namespace Core
{
    /// <summary>
    /// A product of the store, known by its id.
    /// </summary>
    public interface IProductModel
    {
        string ID { get; }
    }
}
