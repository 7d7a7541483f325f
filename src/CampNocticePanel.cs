using UnityEngine;

/// <summary>
/// Has no behaviour; the empty Start and Update only add per-frame calls.
/// </summary>
public class CampNocticePanel : MonoBehaviour
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
