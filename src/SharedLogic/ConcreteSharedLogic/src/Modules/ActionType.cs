/*
 * Ten byte-sized action kinds, Build 0 through Travel 9; inserting one renumbers those after it.
 */
namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public enum ActionType : byte
    {
        Build,
        Craft,
        Interact,
        ItemBought,
        OfferShow,
        PlayerEnergy,
        PlayerLevel,
        QuestComplete,
        SpendEnergy,
        Travel
    }
}
