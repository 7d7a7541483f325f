/*
 * Shows a fighter group as a row of head icons, one fighter per slot in list order; slots left
 * over show an unknown state. Awake only logs a warning in debug builds when the list is not
 * exactly three heads.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerGroupShow : MonoBehaviour
{
    public List<PrepareHeadIcon> headList;

    public void Awake()
    {
        if (headList == null || headList.Count != 3)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("PlayerGroupShow bind error");
            }
            return;
        }
    }

    public void SetPlayerGroup(FighterGroup group)
    {
        SetCharacterHeadIcon(group.FighterList);
    }

    void SetCharacterHeadIcon(List<FighterMin> characters)
    {
        // Loops over the head slots rather than the fighters, so fighters beyond the number of
        // slots are not shown.
        for (int i = 0; i < headList.Count; ++i)
        {
            if (i < characters.Count)
            {
                FighterMin character = characters[i];
                headList[i].UpdateHead(character.Id);
            }
            else
            {
                headList[i].SetUnknowState();
            }
        }
    }
}
