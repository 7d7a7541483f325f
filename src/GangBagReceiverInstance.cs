/*
 * Fills one receiver row of a gang bag with the member's name, gold amount and head icon, and
 * marks row 0 as best when all copies were claimed.
 */
using UnityEngine;

public class GangBagReceiverInstance : MonoBehaviour
{
    public UILabel playerNameLabel;
    public UILabel rewardCountLabel;
	public GameObject bestIconGo;
	public CharacterHeadIcon headIcon;

    private int _index;

    public int Index
    {
        get
        {
            return _index;
        }
    }

    void Awake()
    {
        if (playerNameLabel == null || rewardCountLabel == null || bestIconGo == null || headIcon == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }
    }

    public void SetReceiverInfo(int index, int bagType, GangBagReceiveInfo info, bool isReveivAll)
    {
        _index = index;
        playerNameLabel.text = string.Format(LanUtil.GetLanStr((int)Wordid.TXT_GANG_BAG_PLAYER), info.MemberName);
        rewardCountLabel.text = info.Gold.ToString();               
        // The best icon appears only on the row with index 0 and only when isReveivAll is true, so
        // the caller's row order decides who is marked.
        bestIconGo.SetActive(isReveivAll && _index == 0);
        CharacterSimpleInfo simpleInfo = info.FightCharacterInfo;
        headIcon.UpdateHead(simpleInfo.CharacterId, simpleInfo.StageLevel, simpleInfo.GrowthLevel,true);
    }
}
