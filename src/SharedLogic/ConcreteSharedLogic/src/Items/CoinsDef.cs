/*
 * A GameItem subtype with no members of its own. Only its type and GooglePageRef tag set it apart.
 */
using ConcreteSharedLogic.src.Items;
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("Coins")]
    public class CoinsDef : GameItem
    {

    }
}
