/*
 * Base for camp sub-panels. SubPanelType returns None, FindCampItem returns null, and Init and
 * UpdateInfo do nothing here. ClosePanel and OpenPanel forward to _openClosePanel, which a
 * subclass must assign, as CampAnnouncementPanel does in Awake.
 */
using UnityEngine;

public class CampBasePanel : MonoBehaviour
{
    protected OpenClosePanel _openClosePanel;
    protected int _mainGroup;
    protected int _subGroup;
    protected CampEntranceType _entranceType;

    public virtual CampSubPanelType SubPanelType
    {
        get { return CampSubPanelType.None; }
    }
    

    public virtual void Init(int mainGroup, int subGroup)
    {

    }

    public virtual void Init(CampEntranceType entranceType) 
    {
    }

    public virtual void UpdateInfo(CampVo info)
    {
    }

    public virtual void UpdateInfo(CampVoExtend info)
    {
    }

    public virtual CampBaseItem FindCampItem(int id)
    {
        return null;
    }

    /// <summary>
    /// Throws a NullReferenceException if the subclass never assigned _openClosePanel.
    /// </summary>
    public void ClosePanel()
    {
        _openClosePanel.ClosePanel();
    }

    public void OpenPanel()
    {
        _openClosePanel.OpenPanel();
    }

}
