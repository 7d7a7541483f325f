/*
 * One row in the resonance selection list. It shows a resonance's info, marks it selected or
 * selectable according to SelectSoulResonanceMgr, and toggles that state when its button is
 * clicked.
 */
using UnityEngine;

public class SoulResonanceSelectItem : MonoBehaviour
{
    public SoulResonanceInfo soulResonanceInfo;
    public UISprite selectedSpr ;
    public UISprite canSelectSpr;
    public UIButton selectBtn;

    private SoulResonance _soulResonance;
    private bool _isSelected;

    void Awake()
    {
        if (selectedSpr == null || canSelectSpr == null || selectBtn == null)
        {
            if (Global.DEBUG) Debug.LogWarning("SoulResonanceSelectItem bind error");
            return;
        }

        EventDelegate.Add(selectBtn.onClick, new EventDelegate.Callback(OnSelectSoulResonanceSkill));
    }

    public void UpdateSoulResonanceItem(SoulResonance soulResonance)
    {
        // Kept so the click handler knows which skill id to select or unselect.
        _soulResonance = soulResonance;
        soulResonanceInfo.UpdateSoulResonance(soulResonance);
        // Selection state is only read here; a click does not change _isSelected, so the row shows
        // the new state once it is filled again.
        _isSelected = Singleton<GameManager>.Instance.SelectSoulResonanceMgr.IsSelected(soulResonance.SkillId);
        selectedSpr.gameObject.SetActive(_isSelected);
        canSelectSpr.gameObject.SetActive(!_isSelected);
    }

     void OnSelectSoulResonanceSkill()
    {
        SelectSoulResonanceMgr mgr = Singleton<GameManager>.Instance.SelectSoulResonanceMgr;
        if (!_isSelected)
        {
            mgr.Select(_soulResonance.SkillId);
        }
        else
        {
            mgr.UnSelect(_soulResonance.SkillId);
        }
    }
}
