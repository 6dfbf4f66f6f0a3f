/*
 * Reports a fixed stability of 100 that no placement changes.
 */
namespace Core.Building
{
    public class FoundationStability : AbstractStability
    {
        public override float GetStability()
        {
            return 100;
        }
    }
}
