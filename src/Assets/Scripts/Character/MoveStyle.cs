/*
 * Three movement speeds of a character: crouching, walking and running.
 */
namespace Core.Character
{
    public enum MoveStyle
    {
        Crouch,
        Walk,
        Run
    }
}
