/*
 * Handles a guide skip. ClosePanel closes a list of panels, which defaults to four guide panels
 * when the inspector list is empty. ActiveAomponent switches on named transforms inside one panel
 * through that panel's SpecTransformList.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkipGuideAction : MonoBehaviour
{
    public PanelType[] needClosePanelList;
    public PanelType showComponentPanel;
    public string[] showComponentList;

    private List<PanelType> _needClosePanelList = new List<PanelType>();

    void Awake()
    {
        // Copying into a private list lets an empty inspector array stand for the four default
        // guide panels.
        if (needClosePanelList.Length == 0)
        {
            _needClosePanelList.Add(PanelType.ForceGuidePanel);
            _needClosePanelList.Add(PanelType.GuidePromptPanel);
            _needClosePanelList.Add(PanelType.FightGestureGuidePanel);
            _needClosePanelList.Add(PanelType.FightGuidePanel);
        }
        else 
        {
            _needClosePanelList.AddRange(needClosePanelList);    
        }
    }

    public void ActiveAomponent()
    {
        if (showComponentPanel == PanelType.None)
        {
            return;
        }

        // A panel that UIManager does not return leaves everything unchanged.
        OpenClosePanel panel = Singleton<UIManager>.Instance.GetPanel(showComponentPanel);
        if (panel == null)
        {
            return;
        }

        SpecTransformList controlList = panel.GetComponent<SpecTransformList>();
        if (controlList == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Can't Find SpecTransformList Script");
            }

            return;
        }

        // An empty name list hands the whole job to SetTransformEnable(true).
        if (showComponentList.Length == 0)
        {
            controlList.SetTransformEnable(true);
        }
        else
        {
            for (int i = 0; i < showComponentList.Length; ++i)
            {
                string itemName = showComponentList[i];
                Transform t = controlList.GetTransform(itemName);
                if (t == null)
                {
                    // The first missing name ends the loop: with names A, B, C and B not found,
                    // only A is activated and C is never reached.
                    return;
                }

                t.gameObject.SetActive(true);
            }
        }
    }

    public void ClosePanel()
    {
        UIManager panelMgr = Singleton<UIManager>.Instance;
        for (int i = 0; i < _needClosePanelList.Count; ++i)
        {
            PanelType type = _needClosePanelList[i];
            panelMgr.ClosePanel(type);
        }
    }
}
