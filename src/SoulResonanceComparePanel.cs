/*
 * Shows both sides' soul resonances before a battle. On open, it fills the self and enemy slot
 * lists from the BattlePrepareMgr groups. The change button runs the selection utility and closes
 * the panel when that returns true.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SoulResonanceComparePanel : MonoBehaviour
{
    public List<SoulResonanceInfo> selfSoulResonaceList;
    public List<SoulResonanceInfo> enemySoulResonaceList;
    public UIButton changeSelfSoulResonanceBtn;

    private OpenClosePanel _openClose;


    private void Awake()
    {
        // With the button unbound, Awake returns early, so no open handler is subscribed and
        // _openClose stays null.
        if (this.changeSelfSoulResonanceBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("SoulResonanceComparePanel bind error");
            }
            return;
        }
        this._openClose = this.GetComponent<OpenClosePanel>();
        this._openClose.OnOpenStartEvent += OnPanelOpenStart;
        EventDelegate.Add(this.changeSelfSoulResonanceBtn.onClick, OnOpenSelectSoulResonacanePanel);
    }


    private void OnPanelOpenStart(object param)
    {
        BattlePrepareMgr battleMgr = Singleton<GameManager>.Instance.BattlePrepareMgr;

        UpdateSoulResonance(this.selfSoulResonaceList, battleMgr.SelfGroup.SoulResonaceList);
        UpdateSoulResonance(this.enemySoulResonaceList, battleMgr.EnemyGroup.SoulResonaceList);

    }

    /// <summary>
    /// Slots are filled by index. Slots past the data count are reset to empty, and data past the
    /// slot count is not shown. Example: 3 slots and 1 resonance fill slot 0 and empty slots 1 and
    /// 2.
    /// </summary>
    private void UpdateSoulResonance(List<SoulResonanceInfo> soulResonanceInfoList, List<SoulResonance> soulResonanceDataList)
    {
        for (int i = 0; i < soulResonanceInfoList.Count; i++)
        {
            if (i < soulResonanceDataList.Count)
            {
                soulResonanceInfoList[i].UpdateSoulResonance(soulResonanceDataList[i]);
            }
            else
            {
                soulResonanceInfoList[i].ResetSoulResonanceEmpty();
            }
        }
    }

    public void OnOpenSelectSoulResonacanePanel()
    {
        if (SoulResonanceSelectUtility.Select())
        {
            this._openClose.Close(false);
        }
    }
}
