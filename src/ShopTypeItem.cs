/*
 * Acts as one shop tab: when its toggle turns on, it asks the linked ShopPanel to show this tab's
 * shop type.
 */
using UnityEngine;

public class ShopTypeItem : MonoBehaviour {
    public ShopType shopType;
    public UIToggle toggle;
    public ShopPanel shopPanel;
	
    public void Awake() {
        if (toggle == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("ShopTypeItem bind error");
            }
            return;
        }

        EventDelegate.Add(toggle.onChange, OpenShopPanel);
    }

    private void OpenShopPanel() {
        // onChange also fires when the toggle turns off, so only the turn-on call opens a shop.
        if (UIToggle.current.value == true) {
            shopPanel.OpenShop(shopType);
        }
    }
}
