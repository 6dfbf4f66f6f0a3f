/*
 * Attaching this component adds no behaviour, because Start and Update are empty.
 */
using UnityEngine;

public class AimIndicator : MonoBehaviour {
	void Start () {
		
	}
	
	void Update () {
		
	}
}
