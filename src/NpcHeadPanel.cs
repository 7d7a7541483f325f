/*
 * Shows an NPC's name above its body and turns a click on the body into opening that NPC's system
 * panel. SetNpcInfo looks up the system entry through MainSceneUIManager, uses its panel type as
 * the NPC config id for the name, moves the click handler to the new trigger and points the follow
 * target at the NPC.
 */
using System.Collections.Generic;

using UnityEngine;

public class NpcHeadPanel : MonoBehaviour
{
    public UILabel labNpcName;
    public UISprite nameBack;
    public UIFollowTarget followTarget;

    private UIEventTrigger _trigger;
    private SystemItem _systemInfo;

    private void Awake()
    {
        // Only warns in debug builds; a missing reference still fails later where it is used.
        if (labNpcName == null || nameBack == null || followTarget == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("NpcHeadPanel component nor bind!");
            }
        }
    }

    public void SetNpcInfo(UIEventTrigger bodyTrigger, SystemType systemInformType, Transform target, Vector3 targetOffset)
    {
        if (_trigger != null)
        {
            EventDelegate.Remove(_trigger.onClick, OnNpcClicked);
        }
        _trigger = bodyTrigger;
        _systemInfo = SceneSingleton<MainSceneUIManager>.Instance.GetSystemInfo(systemInformType);
        // The panel type's number doubles as the NPC config id. With no config found, the previous
        // name text stays.
        NpcConfig npcConfig = Singleton<ConfigManager>.Instance.NpcConfig.GetConfigById((int)_systemInfo.panelType);
        if (npcConfig != null)
        {
            labNpcName.text = LanUtil.GetLanStr(npcConfig.Name);
        }
        if (_trigger != null)
        {
            // Adds the click handler on every SetNpcInfo; the previous trigger's handler is removed
            // first, so OnDestroy only needs to remove it from the last trigger.
            EventDelegate.Add(_trigger.onClick, OnNpcClicked);
        }

        SystemInform inform = base.GetComponent<SystemInform>();
        // The none type leaves the SystemInform type unchanged.
        if (inform != null && systemInformType != SystemType.None)
        {
            inform.SystemInformType = systemInformType;
        }

        followTarget.targetOffset = targetOffset;
        followTarget.Target = target;
    }

    private void OnDestroy()
    {
        if (_trigger != null)
        {
            EventDelegate.Remove(_trigger.onClick, OnNpcClicked);
            _trigger = null;
        }
    }

    public void ReleaseFollowTarget()
    {
        followTarget.Target = null;
    }

    private void OnNpcClicked()
    {
        // Goes through MainSceneUIManager.OpenPanel, so the click is recorded in its history, and
        // an exclusive system closes the other Main panels first.
        SceneSingleton<MainSceneUIManager>.Instance.OpenPanel(_systemInfo.panelType, _systemInfo.isExclusive, null);
    }
}
