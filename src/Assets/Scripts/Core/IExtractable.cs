/*
 * Something that can be extracted through one parameterless call.
 */
namespace Core
{
    public interface IExtractable
    {
        void Extract();
    }
}
