/*
 * A read-only advance trial settings row filled by Unity serialization; all values come through
 * getters.
 */
using System;
using UnityEngine;

/// <summary>
/// 灵玦试炼配置 The advance trial setting row.
/// </summary>
[Serializable]
public class AdvanceTrialSetting
{
    [SerializeField] int _configID;
    [SerializeField] int _lockedImage;
    [SerializeField] int _activeLevel;
    [SerializeField] int _defaultTicket;
    [SerializeField] int _buyTimes;
    [SerializeField] int[] _ticketPrice;

    public int ConfigID { get { return _configID; } }
    public int LockedImage { get { return _lockedImage; } }
    public int ActiveLevel { get { return _activeLevel; } }
    public int DefaultTicket { get { return _defaultTicket; } }
    public int BuyTimes { get { return _buyTimes; } }
    /// <summary>
    /// The getter hands out the stored array, so writing to an element changes the setting for all
    /// callers.
    /// </summary>
    public int[] TicketPrice { get { return _ticketPrice; } }
}
