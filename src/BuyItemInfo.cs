/*
 * Carries one purchase request as public fields: system type, shop item id and index, plus a shop
 * type that only the four-argument constructor sets; otherwise it keeps its default value.
 */
using UnityEngine;

public class BuyItemInfo{
    public SystemType systemType;
    public ShopType shopType;
    public int shopItemId;
    public int index;

    public BuyItemInfo(SystemType systemType, int shopItemId, int index) {
        this.systemType = systemType;
        this.shopItemId = shopItemId;
        this.index = index;
    }

    public BuyItemInfo(SystemType systemType, int shopItemId, int index, ShopType shopType) {
        this.systemType = systemType;
        this.shopItemId = shopItemId;
        this.index = index;
        this.shopType = shopType;
    }
}
