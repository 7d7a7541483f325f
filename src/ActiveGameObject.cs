/*
 * Switches its own GameObject on or off through two public methods.
 */
using UnityEngine;

public class ActiveGameObject : MonoBehaviour 
{
	public void Active()
	{
		this.gameObject.SetActive(true);
	}

	public void Deactive()
	{
		this.gameObject.SetActive(false);
	}
}
