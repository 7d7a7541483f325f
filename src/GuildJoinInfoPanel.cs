/*
 * Shows the detail block for one gang (query id, captain name, notice and flag) and hides itself
 * when given no gang.
 */
using UnityEngine;

public class GuildJoinInfoPanel : MonoBehaviour
{
    public GangFlagInfo gangFlag;
    public UILabel guildIdLbl;
    public UILabel presidentNameLbl;
    public UILabel decsLbl;

    private void Awake()
    {
        // Missing labels only log in debug builds; nothing follows the check, so RefreshUI still
        // runs. gangFlag is not part of the check.
        if (guildIdLbl == null ||
            presidentNameLbl == null ||
            decsLbl == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("GuildJoinInfoPanel Bind Error: bind objects can not be null.");
            }
            return;
        }
    }

    public void RefreshUI(GangInfo gangInfo)
    {
        // A null gang hides the whole object instead of clearing the labels; a later non-null call
        // shows it again.
        if (gangInfo == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        guildIdLbl.text = gangInfo.QueryId.ToString();
        presidentNameLbl.text = gangInfo.CaptainName;
        decsLbl.text = gangInfo.Notice;

        gangFlag.Init(gangInfo.Flag);
    }

}
