/// <summary>
/// Enum of four event notification kinds, numbered 0 to 3 in declaration order.
/// </summary>
public enum EventNotificationType
{
    EnergyRecovery,
    EndTravel,
    FoodChest,
    ResourcesRecovered
}
