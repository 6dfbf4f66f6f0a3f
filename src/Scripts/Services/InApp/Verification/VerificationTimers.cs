namespace GALMEZA.Billing.Verification
{
    /// <summary>
    /// Seconds between verification tries: the first try waits DelayTime; during a purchase's first minute
    /// tries repeat every FirstMinuteTime, later every RepeatTime.
    /// </summary>
    public sealed class VerificationTimers
    {
        public readonly float RepeatTime;
        public readonly float DelayTime;
        public readonly float FirstMinuteTime;

        public VerificationTimers(float verifyPaymentTime, float verifyDelayPaymentTime, float firstMinuteVerifyTime)
        {
            RepeatTime = verifyPaymentTime;
            DelayTime = verifyDelayPaymentTime;
            FirstMinuteTime = firstMinuteVerifyTime;
        }

        public float NextTry(float secondsSincePurchase)
        {
            return secondsSincePurchase < 60f ? FirstMinuteTime : RepeatTime;
        }
    }
}
