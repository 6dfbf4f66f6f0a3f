/*
 * The furniture kinds, numbered from zero in the order declared.
 */
namespace Core.Building
{
    public enum FurnIDEnum : byte
    {
        chest_wood,
        oven_stone,
        workbench,
        mail_box,
        palm_decor
    }
}
