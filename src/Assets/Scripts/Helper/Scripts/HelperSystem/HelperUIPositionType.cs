namespace HelperSystem
{
    public enum HelperUIPositionType
    {
    }
}
