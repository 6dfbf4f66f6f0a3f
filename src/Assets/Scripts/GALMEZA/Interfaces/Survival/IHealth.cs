using GALMEZA.Reusable;

namespace GALMEZA.Interfaces.Survival
{
    /// <summary>
    /// Something with health in a range.
    /// </summary>
    public interface IHealth
    {
        RangedFloatValue Health { get; set; }
    }
}
