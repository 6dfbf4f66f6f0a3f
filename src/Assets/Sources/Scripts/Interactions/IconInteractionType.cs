/*
 * Three icon kinds, Default, Upgrade and Destroy, numbered 0 to 2.
 */
namespace Core.Interactions
{
    public enum IconInteractionType
    {
        Default,
        Upgrade,
        Destroy
    }
}
