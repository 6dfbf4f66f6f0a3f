/*
 * Two enemy kinds; Neutral is value zero and the default.
 */
namespace SimpleUI
{
    public enum EnemyType
    {
        Neutral,
        Aggressive
    }
}
