/*
 * Holds one reward row per memory road stage: a stage id plus two arrays of reward items. The
 * arrays are filled from text by the two Parse methods or set directly through their properties.
 */
using System;
using UnityEngine;

[Serializable]
public class MemoryRoadRewardConfig
{
    [SerializeField]
	private Int32 _stageId;

    [SerializeField]
	private RewardItem[] _baseReward;

    [SerializeField]
	private RewardItem[] _cycleReward;


    public int StageId
    { 
        get 
        { 
            return _stageId; 
        } 
        set 
        { 
            _stageId = value; 
        } 
    }       

    public RewardItem[] BaseReward
    {
        get
        {
            return _baseReward;
        }
        set
        {
            _baseReward = value;
        }
    }

    public RewardItem[] CycleReward
    {
        get
        {
            return _cycleReward;
        }
        set
        {
            _cycleReward = value;
        }
    }


    public void ParseBaseReward(string text)
    {
        // ConfigLoader turns the cell text into a RewardItem array, and the result replaces the
        // whole previous array.
        _baseReward = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }

    public void ParseCycleReward(string text)
    {
        // Parsed the same way as the base reward; each call replaces the previous array.
        _cycleReward = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }
}
