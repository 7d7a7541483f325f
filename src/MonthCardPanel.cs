/*
 * Shows which month cards the player holds, one object for the normal card and one for the
 * privilege card, in a grid ordered by numeric child names. Awake hides both card objects and the
 * panel itself and subscribes to the month-card manager's validity event, and each enabling of the
 * panel sets both objects from the manager. While the panel is active in the hierarchy, validity
 * changes toggle the matching card object and show tips on expiry, on an added privilege card with
 * few days left, or on a last-day update.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class MonthCardPanel : MonoBehaviour
{
    /// <summary>
    /// Threshold in days: adding a privilege card with LeftDay at or below this shows a tip, so 7
    /// shows it and 8 does not.
    /// </summary>
    public const int FREE_PRIVILEGE_DAY = 7;
    public GameObject normalCardObj;
    public GameObject privilegeCardObj;
    public UIGrid uiGrid;

    void Awake()
    {
        if (normalCardObj == null || privilegeCardObj == null || uiGrid == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("MonthCardPanel bind error");
            // With any binding missing, Awake stops before subscribing or hiding anything.
            return;
        }

        uiGrid.sorting = UIGrid.Sorting.Custom;
        uiGrid.onCustomSort += SortItem;

        normalCardObj.SetActive(false);
        privilegeCardObj.SetActive(false);
        Singleton<GameManager>.Instance.MonthCardMgr.OnMonthCardValidityChangedEvent += OnMonthCardValidityChanged;

        // Because this runs inside Awake, Unity skips the first OnEnable, so UpdateCards first
        // runs when the panel is activated later.
        this.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        GameManager mgr = Singleton<GameManager>.Instance;
        if (mgr != null)
            mgr.MonthCardMgr.OnMonthCardValidityChangedEvent -= OnMonthCardValidityChanged;
    }

    void OnEnable()
    {
        UpdateCards();
    }

    void OnMonthCardValidityChanged(int cardId, MonthCardMgr.ValidityChangedType type, int validity)
    {
        if (!this.gameObject.activeInHierarchy)
            return;

        MonthCardMgr mgr = Singleton<GameManager>.Instance.MonthCardMgr;
        MonthCard card = mgr.GetMonthCard(cardId);
        if (card.Type == MonthCard.MonthCardType.Normal)
        {
            bool isActive = mgr.HasMonthCard(MonthCard.MonthCardType.Normal);
            // The expiry tip shows only when the normal card was visible and the manager no longer
            // reports one, so a change that keeps a card stays silent.
            if (normalCardObj.activeSelf && !isActive)
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129398));
            }
            normalCardObj.SetActive(isActive);
        }
        else if (card.Type == MonthCard.MonthCardType.Privilege)
        {
            // For the privilege card the event type, not HasMonthCard, decides visibility: any
            // type other than Remove shows it.
            bool isActive = type != MonthCardMgr.ValidityChangedType.Remove;            
            MonthCard privilegeCard = mgr.GetMonthCard(MonthCard.MonthCardType.Privilege);

            if (type == MonthCardMgr.ValidityChangedType.Remove)
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129397));
            }
            else if (type == MonthCardMgr.ValidityChangedType.Add)
            {
                if (privilegeCard.LeftDay <= FREE_PRIVILEGE_DAY)
                {
                    Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129394));
                }
            }
            else if (type == MonthCardMgr.ValidityChangedType.UpdateDay)
            {
                if (privilegeCard.LeftDay <= 1)
                {
                    Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129402));
                }
            }

            privilegeCardObj.SetActive(isActive);
        }
        else
            return;


        // Asks the grid to lay out again after a card object changed; unknown card types return
        // before reaching this.
        uiGrid.repositionNow = true;
    }

    /// <summary>
    ///  更新月卡UI信息
    /// </summary>
    void UpdateCards()
    {
        MonthCardMgr mgr = Singleton<GameManager>.Instance.MonthCardMgr;
        bool hasNormal = mgr.HasMonthCard(MonthCard.MonthCardType.Normal);
        normalCardObj.SetActive(hasNormal);
        bool hasPrivilege = mgr.HasMonthCard(MonthCard.MonthCardType.Privilege);
        privilegeCardObj.SetActive(hasPrivilege);

        uiGrid.repositionNow = true;
    }

    public void ShowNormaCardTips()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.MonthCardTipsPanel, false, MonthCard.MonthCardType.Normal);
    }

    public void ShowPrivilegeCardTips()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.MonthCardTipsPanel, false, MonthCard.MonthCardType.Privilege);
    }

    #region Sort Method
    static int SortItem(Transform a, Transform b)
    {
        // Children are ordered by their names parsed as integers, e.g. "2" before "10"; a
        // non-numeric name makes Convert.ToInt32 throw FormatException.
        int valueA = Convert.ToInt32(a.name);
        int valueB = Convert.ToInt32(b.name);
        return valueA.CompareTo(valueB);
    }
    #endregion

}
