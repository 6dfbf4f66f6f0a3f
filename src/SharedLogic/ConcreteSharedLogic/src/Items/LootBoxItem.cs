/*
 * Adds no members to GameItem; only the LOOTBOX page reference sets it apart.
 */
using ConcreteSharedLogic.src.Items;
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("LOOTBOX")]
    public class LootBoxItem : GameItem
    {
    }
}
