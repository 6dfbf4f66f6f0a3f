/*
 * GameItem row from the RESOURCES page that adds only an integer BaseFuelTime.
 */
using ConcreteSharedLogic.src.Items;
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("RESOURCES")]
    public class ResourceGameItem : GameItem
    {
        public int BaseFuelTime;
    }
}
