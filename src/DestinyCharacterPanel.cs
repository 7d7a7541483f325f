/*
 * Builds a character choice screen from the DestinyCharacterItem children of a bound object, and
 * each time the panel starts opening it fills them from the manager's DestinyInfos by index.
 * Choosing an unlocked character updates the manager's current character and fight difficulty.
 * After that it either shows a tip, when that character already has a pass, or swaps this panel
 * for the difficulty panel.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class DestinyCharacterPanel : MonoBehaviour
{

    public GameObject character;

    private List<DestinyCharacterItem> _characterItemList;

    public OpenClosePanel degreeOpenClosePanle;
    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        if (character == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("DestinyCharacterChose component not bind!");
            }
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        _characterItemList = new List<DestinyCharacterItem>();
        // Child order here must match the order of DestinyInfos, because UpdateCharacterList pairs
        // items and infos by index.
        character.GetComponentsInChildren<DestinyCharacterItem>(_characterItemList);
        for (int i = 0; i < _characterItemList.Count; i++)
        {
            _characterItemList[i].OnSelectCharacter += OnSelectCharacter;
        }
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
    }

    void OnSelectCharacter(int charId)
    {

        DestinyMgr mgr = Singleton<GameManager>.Instance.DestinyMgr;
        DestinyInfo info = mgr.GetDestinyInfo(charId);
        bool hasPass = info.LastDifficulty > 0;

        // Choosing the current character again keeps the difficulty already chosen. A new
        // character starts on its last passed difficulty, or on GetMaxValidDifficulty when it has
        // none; for example, LastDifficulty 3 gives difficulty 3.
        if (charId != mgr.CharacterId)
        {
            mgr.CharacterId = info.Character;
            int difficulty = hasPass ? info.LastDifficulty : mgr.GetMaxValidDifficulty(info);
            mgr.FightDifficult = difficulty;
        }

        // A passed character still becomes the current one but never reaches the difficulty panel;
        // the tip uses the same text as the IsFinished start result.
        if (hasPass)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3303), null);
            return;
        }
        
        _openClosePanel.ClosePanel();
        degreeOpenClosePanle.Open();
    }

    public void UpdateCharacterList()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;

        // 创建之前检查
        List<DestinyInfo> mDestinyInfoList = gameMgr.DestinyMgr.DestinyInfos;
        // A count mismatch leaves every item as it was rather than filling part of the list.
        if (mDestinyInfoList.Count != _characterItemList.Count)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("DestinyInfoList Length:{0} Can't ChoseItemList:{1} ", mDestinyInfoList.Count, _characterItemList.Count));
            }
            return;
        }

        for (int i = 0; i < mDestinyInfoList.Count; i++)
        {
            DestinyInfo info = mDestinyInfoList[i];
            DestinyCharacterItem item = _characterItemList[i];
            item.SetDestinyInfo(info);
        }
    }

    private void OnOpenStart(object param)
    {
        UpdateCharacterList();
    }
}
