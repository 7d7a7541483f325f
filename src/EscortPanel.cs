using UnityEngine;

/// <summary>
/// The escort panel's parts that the escort scene and the battle screen call: the marker that
/// follows the local player's own cargo, and the notice for a rob that could not start.
/// </summary>
public class EscortPanel : MonoBehaviour
{
    public GameObject selfCargoMark;

    Transform _selfCargo;

    /// <summary>
    /// null when the player has no cargo on the road; the marker shows only while there is one.
    /// </summary>
    public void SetSelfCargoFollow(Transform cargo)
    {
        _selfCargo = cargo;
        if (selfCargoMark != null)
        {
            selfCargoMark.SetActive(cargo != null);
        }
    }

    void LateUpdate()
    {
        if (_selfCargo != null && selfCargoMark != null)
        {
            selfCargoMark.transform.position = _selfCargo.position;
        }
    }

    /// <summary>
    /// Shows why a rob failed, with the texts the escort scene uses for the same results; other
    /// results are only logged.
    /// </summary>
    public static void ShowFailRobCargoNotice(EscortMgr.RobCargo result, EscortMgr.RobCargoType type)
    {
        int textId;
        switch (result)
        {
            case EscortMgr.RobCargo.NoTeam:
                textId = 101534;
                break;
            case EscortMgr.RobCargo.VitNotEnough:
                textId = 101521;
                break;
            default:
                Debug.Log(string.Format("Rob cargo failed: {0} ({1})", result, type));
                return;
        }
        Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(textId), null);
    }
}
