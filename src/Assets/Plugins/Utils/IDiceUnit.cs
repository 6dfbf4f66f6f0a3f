/*
 * A unit a dice table can return, with its weight as a float.
 */
namespace GALMEZA
{
    public interface IDiceUnit
    {
        float Weight { get; }
    }
}
