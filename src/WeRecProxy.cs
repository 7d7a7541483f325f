/*
 * Keeps its object alive across scene loads and starts the WeRec device support check with itself
 * as listener; all four result callbacks are empty.
 */
using UnityEngine;

public class WeRecProxy : MonoBehaviour , WeRec.WeRecSupportListener {
	
	void Start() {
		
		GameObject werec_proxy_object = this.gameObject;
		
		DontDestroyOnLoad(werec_proxy_object);

		WeRecHelper.isSupport(werec_proxy_object);
	}

    public void onSupportDevice() {

    }

    public void onNonSupportDevice() {

    }

    public void onUnKnownDevice() {

    }

    public void onCheckFaild(string msg){

	}
}
