/*
 * Adds no members to GameItem. Only its type and its GooglePageRef tag differ.
 */
using ConcreteSharedLogic.src.Items;
using ExportLib;


namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("BlackMarks")]
    public class BlackMarkDef : GameItem
    {

    }
}
