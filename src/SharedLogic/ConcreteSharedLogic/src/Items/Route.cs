/*
 * Row from the ROUTES page that links a From string and a To string with an integer Distance and
 * EnergyNeeded.
 */
using ExportLib;

namespace ConcreteSharedLogic.src.Items
{
    [GooglePageRef("ROUTES")]
    public class Route
    {
        public string From;
        public string To;
        public int Distance;
        public int EnergyNeeded;
    }
}
