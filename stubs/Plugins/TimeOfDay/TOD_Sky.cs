// Stand-in for Time of Day: TOD_Sky, the sky component; src/ sets its hour. It is created on first use.
using UnityEngine;

public class TOD_Sky : MonoBehaviour
{
    private static TOD_Sky _instance;

    public static TOD_Sky Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("TOD_Sky").AddComponent<TOD_Sky>();
            }
            return _instance;
        }
    }

    public TOD_CycleParameters Cycle { get; } = new TOD_CycleParameters();
}
