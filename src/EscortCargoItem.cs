/*
 * Shows one cargo slot that is either locked (SystemType.None) or bound to a system, and raises
 * SelectEvent with that system when clicked. The owner moves the highlight by calling SelectItem
 * with the chosen system.
 */
using UnityEngine;

public class EscortCargoItem : MonoBehaviour
{
    public event Callback<SystemType> SelectEvent;

    public UIEventTrigger btnSelect;
    public GameObject imgSelelct;
    public UISprite imgBag;
    public GameObject imgLock;

    private SystemType _systemType;

    void Awake()
    {
        if (btnSelect == null || imgSelelct == null || imgBag == null || imgLock == null)
        {
            if (Global.DEBUG) Debug.LogError("EscortCargoItem component not bind!");
        }

        EventDelegate.Add(btnSelect.onClick, OnSelect);
    }

    public bool IsOpen
    {
        get { return _systemType != SystemType.None; }
    }

    /// <summary>
    /// A null or empty bagSprite keeps the sprite already set. Locking a slot hides the bag and
    /// also clears its highlight.
    /// </summary>
    public void Init(SystemType systemType, string bagSprite = null)
    {
        _systemType = systemType;
        if (!string.IsNullOrEmpty(bagSprite))
        {
            imgBag.spriteName = bagSprite;
        }
        imgLock.SetActive(systemType == SystemType.None);
        if (systemType != SystemType.None)
        {
            imgBag.gameObject.SetActive(true);
        }
        else
        {
            imgBag.gameObject.SetActive(false);
            imgSelelct.SetActive(false);
        }
    }

    public void SelectItem(SystemType sysType)
    {
        // When every slot gets the same value, only the slots bound to that system end up
        // highlighted.
        imgSelelct.SetActive(sysType == _systemType);
    }

    void OnSelect()
    {
        if (SelectEvent != null)
        {
            SelectEvent(_systemType);
        }
    }
}
