/*
 * Moves and rotates a minimap marker every frame to follow the object tagged Player, mapping its
 * world X and Z onto the marker's local X and Y.
 */
using UnityEngine;

public class MapScr : MonoBehaviour 
{
    public float corr;
    public RectTransform dotTrans;
    Transform playerTrans;
    void Update () 
	{
        // The search repeats each frame until a Player-tagged object exists; the frame that finds
        // it only caches the transform.
        if(playerTrans == null)
        {
            GameObject tempObj = GameObject.FindGameObjectWithTag("Player");
            if (tempObj)
                playerTrans = tempObj.transform;
            return;
        }
        Vector3 temp = dotTrans.root.GetComponentInParent<RectTransform>().sizeDelta;       
        // Example: x = 10, corr = 0.01 and a root width of 200 give a local x of 20.
        dotTrans.localPosition = new Vector3(playerTrans.position.x * corr * temp.x, playerTrans.position.z * corr * temp.y,0);
        dotTrans.localEulerAngles = new Vector3(0, 0, -playerTrans.eulerAngles.y);
    }
}
