// Stand-in for the LibNoise.Unity library: LibNoise.Unity.QualityMode, the smoothness of coherent noise between lattice points.
namespace LibNoise.Unity
{
    public enum QualityMode
    {
        Low,
        Medium,
        High
    }
}
