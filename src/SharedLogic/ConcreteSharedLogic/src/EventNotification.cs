/*
 * Tracks whether a notification was sent and when, using the SharedTime timestamp divided by 1000.
 * SetSended records a send and its timer, and SetCanceled zeroes every field. InCoolDown and
 * GetSecondsRemaining compare those stored times with the current time.
 */
using Newtonsoft.Json;
using SharedLogic.SharedLogic.src.Core;

public class EventNotification
{
    /// <summary>
    /// JsonProperty lets Json.NET write these private setters, so the state survives a save and
    /// reload.
    /// </summary>
    [JsonProperty]
    public bool IsSended { get; private set; }

    [JsonProperty]
    public long CoolDownStartTime { get; private set; }

    [JsonProperty]
    public long LastSendTime { get; private set; }

    [JsonProperty]
    public int Timer { get; private set; }

    public void SetSended(int timer)
    {
        // The cooldown start is set timer units ahead, so InCoolDown's window opens when the timer
        // ends, not at the send.
        CoolDownStartTime = GetCurrentTimestamp() + timer;
        LastSendTime = GetCurrentTimestamp();
        Timer = timer;
        IsSended = true;
    }

    public void SetCanceled()
    {
        CoolDownStartTime = 0;
        LastSendTime = 0;
        Timer = 0;
        IsSended = false;
    }

    public bool InCoolDown(int coolDown)
    {
        long coolDownStartTime = CoolDownStartTime;
        long currentTimestamp = GetCurrentTimestamp();

        // Example: start 1000, coolDown 60, now 1050 gives 1060 >= 1050, so true. After
        // SetCanceled the start is 0.
        return coolDownStartTime + coolDown >= currentTimestamp;
    }

    public long GetSecondsRemaining()
    {
        long lastSendTime = LastSendTime;
        long currentTimestamp = GetCurrentTimestamp();

        long result = lastSendTime + Timer - currentTimestamp;

        // Clamped at zero, so an expired or canceled entry reports 0 rather than a negative count.
        return result > 0 ? result : 0;
    }

    private long GetCurrentTimestamp()
    {
        // Integer division drops the remainder. Every stored time uses this scaled value, so all
        // comparisons share one unit.
        return SharedTime.GetTimestamp(true) / 1000;
    }
}
