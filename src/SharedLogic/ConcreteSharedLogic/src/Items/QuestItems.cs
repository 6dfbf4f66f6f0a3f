/*
 * Quest item rows from the QuestItems page, with no members beyond those of GameItem.
 */
using ConcreteSharedLogic.src.Items;
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("QuestItems")]
    public class QuestItemDef : GameItem
    {
    }
}
