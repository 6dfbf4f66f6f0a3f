/*
 * Serializable movement tuning: animator damping and turn speed, idle turn threshold in degrees,
 * and look-at IK weights.
 */
namespace Core.Character
{
    [System.Serializable]
    public class MoveStats
    {
        public float AnimSens = 7f;
        public float RotationLuft = 60f;
        
        public float IKWeight = 1f;
        public float IKBodyWeight = .7f;
        public float IKHeadWeight = .9f;
        public float IKEyesWeight = 1f;
        public float IKClamp;
    }
}
