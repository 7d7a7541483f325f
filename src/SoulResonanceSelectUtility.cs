/// <summary>
/// Starts a selection session. If any resonance is unlocked, it subscribes a confirm handler and
/// opens the selection panel with the current selection; otherwise it shows tip 102051 and returns
/// false. The handler removes itself on its first call. Only a true confirmation copies
/// SelectSoulResonanceMgr's working list into SoulResonanceMgr.
/// </summary>
public class SoulResonanceSelectUtility
{
    public static bool Select()
    {
        var gameMgr = Singleton<GameManager>.Instance;
        bool canSelect = gameMgr.SoulResonanceMgr.HasUnlockedSoulResonance();
        if (canSelect)
        {
            gameMgr.SelectSoulResonanceMgr.ConfirmSelectEvent += OnConfirmSelectSoulResonance;
            Singleton<UIManager>.Instance.OpenPanel(PanelType.SoulResonanceSelectPanel, false, gameMgr.SoulResonanceMgr.SelectSoulResonanceList);
        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(102051));
        }

        return canSelect;
    }

    private static void OnConfirmSelectSoulResonance(bool isConfirm)
    {
        var gameMgr = Singleton<GameManager>.Instance;
        SelectSoulResonanceMgr mgr = gameMgr.SelectSoulResonanceMgr;
        mgr.ConfirmSelectEvent -= OnConfirmSelectSoulResonance;
        if (isConfirm)
        {
            gameMgr.SoulResonanceMgr.ChangeSelectSoulResonance(mgr.SoulResonanceList);
        }
    }
}
