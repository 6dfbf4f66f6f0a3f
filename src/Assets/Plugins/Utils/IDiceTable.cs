/*
 * Rolling the table with Dice returns one unit, each unit carrying a weight.
 */
namespace GALMEZA
{
    public interface IDiceTable<T>
        where T : IDiceUnit
    {
        T Dice();
    }
}
