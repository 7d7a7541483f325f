/*
 * Drives the floating NPC title. SetNpcInfo sets the label for a GangSystemType, attaches a click
 * handler to the NPC's own trigger and points the UIFollowTarget at the NPC transform.
 * ReleaseFollowTarget clears the target when the title is handed back, and OnDestroy detaches the
 * click handler.
 */
using System.Collections.Generic;
using UnityEngine;

//Npc头像统一脚本
public class GangNpcHeadPanel : MonoBehaviour
{
    public UILabel labNpcName;
    public UISprite nameBack;
    public UIFollowTarget followTarget;

    private UIEventTrigger _trigger;

    private SystemItem _systemInfo;

    private void Awake()
    {
        // Missing bindings are only logged; nothing returns early here, so later calls still use
        // the unbound fields.
        if (labNpcName == null || nameBack == null || followTarget == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("GangNpcHeadPanel component nor bind!");
        }
    }

    public void SetNpcInfo(UIEventTrigger bodyTrigger, GangSystemType systemInformType, Transform target, Vector3 targetOffset)
    {
        if (_trigger != null)
        {
            EventDelegate.Remove(_trigger.onClick, OnNpcClicked);
        }
        _trigger = bodyTrigger;
        // A type with no case leaves the label empty.
        string labelTitle = string.Empty;
        switch (systemInformType)
        {
            case GangSystemType.Shop:
                labelTitle = "番队商店";
                break;
            case GangSystemType.Acitivity:
                labelTitle = "番队活动";
                break;
            case GangSystemType.GangAssist:
                labelTitle = "助战";
                break;
            case GangSystemType.GangBag:
                labelTitle = "番队福袋";
                break;
            case GangSystemType.GangBuild:
                labelTitle = "番队科技";
                break;
            case GangSystemType.GangWish:
                labelTitle = "番队祈愿";
                break;
            case GangSystemType.GangInfo:
                labelTitle = "番队详细";
                break;
            default:
                break;
        }
        labNpcName.text = labelTitle;

        if (_trigger != null)
        {
            // Each call moves the click handler from any previous trigger to this one; OnDestroy
            // removes it from the current trigger.
            EventDelegate.Add(_trigger.onClick, OnNpcClicked);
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
        // Only the follow target is cleared; the click subscription stays on the last trigger
        // until SetNpcInfo or OnDestroy moves it.
        followTarget.Target = null;
    }

    private void OnNpcClicked()
    {
        SceneSingleton<MainSceneUIManager>.Instance.OpenPanel(_systemInfo.panelType, _systemInfo.isExclusive);
    }
}
