using System;

/// <summary>
/// Seconds between the billing verification's tries, as the content server's settings give them.
/// </summary>
[Serializable]
public class VerifyTimers
{
    public float VerifyPaymentTime;
    public float VerifyDelayPaymentTime;
    public float FirstMinuteVerifyTime;
}
