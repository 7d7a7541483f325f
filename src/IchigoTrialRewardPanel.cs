/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class IchigoTrialRewardPanel : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
