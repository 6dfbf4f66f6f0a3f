// Stand-in for the LibNoise.Unity library: LibNoise.Unity.ModuleBase, a noise module that gives a value for each point of space.
namespace LibNoise.Unity
{
    public abstract class ModuleBase
    {
        internal abstract double GetValue(double x, double y, double z);
    }
}
