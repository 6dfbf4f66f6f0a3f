/*
 * The kinds of interaction an interaction has; a chop interaction sets Default when enabled.
 */
namespace Core.Interactions
{
    public enum InteractionType
    {
        Default,
        Upgrade,
        Destroy
    }
}
