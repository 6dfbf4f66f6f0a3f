/*
 * Delegate type for event handlers receiving one string and returning nothing.
 */
namespace GameEvents
{
    public delegate void StringHandler(string value);
}
