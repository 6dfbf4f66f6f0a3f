namespace Core.Building
{
    // The build prefabs under Builds/, by the numbers the saved build units hold.
    public enum BuildPathBad : byte
    {
        None,
        FoundWoodNew = 2,
        HalfWallWoodNew,
        DoorWoodNew,
        WallWoodNew,
        WindowWoodNew
    }
}
