/*
 * Delegate type for event handlers receiving one float and returning nothing.
 */
namespace GameEvents
{
    public delegate void FloatHandler(float value);
}
