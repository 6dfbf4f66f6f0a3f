// Stand-in for the LibNoise.Unity library: LibNoise.Unity.Operator.Add, the sum of two noise modules.
namespace LibNoise.Unity.Operator
{
    public class Add : ModuleBase
    {
        private readonly ModuleBase _lhs;
        private readonly ModuleBase _rhs;

        public Add(ModuleBase lhs, ModuleBase rhs)
        {
            _lhs = lhs;
            _rhs = rhs;
        }

        internal override double GetValue(double x, double y, double z)
        {
            return _lhs.GetValue(x, y, z) + _rhs.GetValue(x, y, z);
        }
    }
}
