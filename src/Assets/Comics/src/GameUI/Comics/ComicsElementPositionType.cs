namespace GameUI.Comics
{
    public enum ComicsElementPositionType
    {
    }
}
