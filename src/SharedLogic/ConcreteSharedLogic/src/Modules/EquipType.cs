/*
 * Six equipment slot kinds as bytes, from helm 0 through fastslot 5.
 */
namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public enum EquipType : byte
    {
        helm,
        shirt,
        pants,
        boots,
        weapon,
        fastslot
    }
}
