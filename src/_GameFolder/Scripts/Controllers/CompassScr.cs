using UnityEngine;

/// <summary>
/// Scrolls a compass strip sideways with the player's yaw. The strip updates on every
/// PlayerStats.playerUpdate after the first, which only finds the Player-tagged object.
/// </summary>
public class CompassScr : MonoBehaviour {

	Transform playerTrans;
	RectTransform rectTrans;

	// Use this for initialization
	void Start () {
		rectTrans = GetComponent<RectTransform>();

	}

    void OnEnable()
    {
        PlayerStats.playerUpdate += playerUpdate;
    }

    void OnDisable()
    {
        PlayerStats.playerUpdate -= playerUpdate;
    }

    void playerUpdate()
    {
        if (playerTrans == null)
        {
            playerTrans = GameObject.FindGameObjectWithTag("Player").transform;
        }
        else
        {
            float y = playerTrans.eulerAngles.y;

            // Yaw is brought into [-180, 180]. For example, 270 becomes -90, which sets x to 144.
            if (y > 180)
                y -= 360;

            // The strip moves 1.6 units per degree of yaw, opposite to the turn.
            rectTrans.localPosition = new Vector3(-y * 1.6f, 0, 0);
        }
    }
}
