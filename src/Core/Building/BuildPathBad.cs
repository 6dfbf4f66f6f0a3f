namespace Core.Building
{
    public enum BuildPathBad : byte
    {
        None,
        Found,
        Wall,
        HalfWall,
        Window,
        Door,
        Column,
        Stair
    }
}
