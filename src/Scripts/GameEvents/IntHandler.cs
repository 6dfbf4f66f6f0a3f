/*
 * Delegate type for event handlers receiving one int and returning nothing.
 */
namespace GameEvents
{
    public delegate void IntHandler(int value);
}
