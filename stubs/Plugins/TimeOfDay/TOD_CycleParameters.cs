// Stand-in for Time of Day: TOD_CycleParameters, the time of day of a TOD_Sky.
public class TOD_CycleParameters
{
    public float Hour { get; set; } = 12f;
}
