/*
 * Byte-valued tutorial steps in declaration order, numbered from 0; Completed comes last, at 18,
 * after every other step.
 */
namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public enum TutorialStep : byte
    {
        EyeСontrol,
        OpenContainer,
        GetItemsFromContainer,
        CloseContainer,
        OpenInvetory,
        ItemsEquiping,
        CloseInventory,
        ResourceCollection,
        CloseCraftAfterAxe,
        Chop,
        OpenShop,
        OpenMailItems,
        CloseShop,
        Build,
        CloseCraftAfterBox,
        BuildChest,
        OpenPirateContainer,
        GetPirateLoot,
        Completed
    }
}
