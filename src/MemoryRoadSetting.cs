/*
 * Holds one row of memory road settings: a config id, an activation level, a power-up ratio and
 * two integer arrays. The two Parse methods fill those arrays from text in which the values are
 * separated by ';'.
 */
using System;
using UnityEngine;

[Serializable]
public class MemoryRoadSetting
{
    [SerializeField]
	private Int32 _configId;

    [SerializeField]
	private Int32 _activeLevel;

    [SerializeField]
	private Int32[] _cycleRewardPreview;

    [SerializeField]
	private Int32[] _ticketPrice;

    [SerializeField]
	private Int32 _powerUpRatio;


    public int ConfigId
    { 
        get 
        { 
            return _configId; 
        } 
        set 
        { 
            _configId = value; 
        } 
    }       

    public int ActiveLevel
    { 
        get 
        { 
            return _activeLevel; 
        } 
        set 
        { 
            _activeLevel = value; 
        } 
    }       

    public int[] CycleRewardPreview
    {
        get
        {
            return _cycleRewardPreview;
        }
        set
        {
            _cycleRewardPreview = value;
        }
    }

    public int[] TicketPrice
    {
        get
        {
            return _ticketPrice;
        }
        set
        {
            _ticketPrice = value;
        }
    }

    public int PowerUpRatio
    { 
        get 
        { 
            return _powerUpRatio; 
        } 
        set 
        { 
            _powerUpRatio = value; 
        } 
    }       


    public void ParseTicketPrice(string text)
    {
        // The cell text is split on ';' into integers and replaces the whole price array.
        _ticketPrice = ConfigLoader.Split(text, ';');
    }

    public void ParseCycleRewardPreview(string text)
    {
        // The text is split on ';' in the same way as the ticket price and replaces the whole
        // preview array.
        _cycleRewardPreview = ConfigLoader.Split(text, ';');
    }
}
