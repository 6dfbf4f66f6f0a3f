using GALMEZA.Reusable;

namespace PG.Interfaces.Survival
{
    /// <summary>
    /// Something a fire warms while it is near.
    /// </summary>
    public interface IWarm
    {
        RangedFloatValue Warm { get; set; }
    }
}
