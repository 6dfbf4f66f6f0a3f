namespace Core.Stats
{
    // Why an object gives experience to the player; set in the inspector of an XPReceiver.
    public enum XPReason
    {
    }
}
