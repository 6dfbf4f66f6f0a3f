// Stand-in for the CN Controls plug-in: CnControls.VirtualAxis, an input axis that an on-screen control sets.
namespace CnControls
{
    public class VirtualAxis
    {
        public VirtualAxis(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public float Value { get; set; }
    }
}
