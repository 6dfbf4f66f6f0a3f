/*
 * A value type grouping an enemy's name, type, damage, normalized hp and timing values.
 */
namespace SimpleUI
{
    public struct DamageInfo
    {
        public string NameOfEnemy;
        public float TargetNormalizedHp;
        public float DamageDone;
        public float TimeStartShow;
        public float BackgroundHelathDelayStart;
        public EnemyType TypeOfEnemy;
    }
}
