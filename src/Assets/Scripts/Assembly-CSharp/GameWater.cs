using UnityEngine;

/// <summary>
/// The older game's sea: its surface is the water level, and the player's view is under water below it.
/// </summary>
public class GameWater : MonoBehaviour
{
    public static float WaterLevel;

    public static bool IsUnderWater
    {
        get { return Camera.main != null && Camera.main.transform.position.y < WaterLevel; }
    }

    private void Awake()
    {
        WaterLevel = transform.position.y;
    }
}
