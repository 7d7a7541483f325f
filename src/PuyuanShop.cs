/*
 * Keeps the shop window's title matched to the Puyuan shop's current level. It refreshes when the
 * window starts opening and when the shop manager reports a level change while open. It also opens
 * the preview panel on request.
 */
using UnityEngine;

/// <summary>
/// 蒲公英商店
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class PuyuanShop : MonoBehaviour
{
    public UILabel titleLabel;                      //蒲公英商店标题
    public OpenClosePanel previewPanel;             //商店物品预览面板

    private OpenClosePanel _openClose;

    private void Awake()
    {
        //检测组件绑定
        if (titleLabel == null || previewPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("PuyuanShop bind error");
            }
            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.Shop.OnPuyuanShopLevelChangeEvent += OnPuyuanShopLevelChange;
    }

    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Shop.OnPuyuanShopLevelChangeEvent -= OnPuyuanShopLevelChange;
        }
    }

    //自身开启
    private void OnOpenStart(object param)
    {
        // The refresh is skipped while the shop has no info.
        ShopInfo shopInfo = Singleton<GameManager>.Instance.Shop.FindShopInfo(ShopType.PuyuanShop);
        if (shopInfo == null)
            return;

        UpdateShopInfo();
    }

    //商店等级改变
    private void OnPuyuanShopLevelChange()
    {
        // Level changes while closed are ignored, because the next open refreshes the title
        // anyway.
        if (!_openClose.IsOpened)
            return;

        UpdateShopInfo();
    }

    private void UpdateShopInfo()
    {
        ShopMgr shopMgr = Singleton<GameManager>.Instance.Shop;
        ShopInfo shopInfo = shopMgr.GetShopInfo(ShopType.PuyuanShop);
        // The shop level is used directly as the config id, so each reachable level needs a
        // StoreLevelConfig entry.
        StoreLevelConfig storeLevelConfig = Singleton<ConfigManager>.Instance.StoreLevelConfig.GetConfigById(shopInfo.Level);

        titleLabel.text = LanUtil.GetLanStr(storeLevelConfig.LevelDesc);
    }

    //打开商品预览面板
    public void OnOpenPreviewPanel()
    {
        previewPanel.OpenPanel();
    }
}
