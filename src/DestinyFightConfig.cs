/*
 * Describes one destiny fight row: its Id key, the character and monsters involved, difficulty,
 * cost, scene, money and exp rewards, a random reward id, a level requirement, a recommended fight
 * ability and a list of RevealItem entries. All values sit in serialized fields behind plain
 * get/set properties. ParseMonsterID and ParseRevealItem turn config text into the two array
 * fields.
 */
using System;
using UnityEngine;

[Serializable]
public class DestinyFightConfig
{
    [SerializeField]
    private int _id;


    [SerializeField]
    private int _characterID;


    /// <summary>
    /// Filled from semicolon-separated text by ParseMonsterID. An empty result is still kept, with
    /// only a debug warning.
    /// </summary>
    [SerializeField]
    private int[] _monsterID;


    [SerializeField]
    private int _difficulty;


    [SerializeField]
    private int _cost;


    [SerializeField]
    private int _sceneID;


    [SerializeField]
    private int _money;


    [SerializeField]
    private int _exp;


    [SerializeField]
    private int _randomReward;


    [SerializeField]
    private int _levelNeed;


    [SerializeField]
    private int _recommendFightAbility;


    /// <summary>
    /// Filled by ParseRevealItem, which parses each RevealItem with
    /// ConfigLoader.ParseArrayOfStruct.
    /// </summary>
    [SerializeField]
    private RevealItem[] _revealItem;

    /// <summary>
    /// Id is the key DestinyFightConfigs uses in its dictionary.
    /// </summary>
    public int Id
    {
        get
        {
            return _id;
        }

        set
        {
            _id = value;
        }
    }

    public int CharacterID
    {
        get
        {
            return _characterID;
        }

        set
        {
            _characterID = value;
        }
    }

    public int[] MonsterID
    {
        get
        {
            return _monsterID;
        }

        set
        {
            _monsterID = value;
        }
    }

    public int Difficulty
    {
        get
        {
            return _difficulty;
        }

        set
        {
            _difficulty = value;
        }
    }

    public int Cost
    {
        get
        {
            return _cost;
        }

        set
        {
            _cost = value;
        }
    }

    public int SceneID
    {
        get
        {
            return _sceneID;
        }

        set
        {
            _sceneID = value;
        }
    }

    public int Money
    {
        get
        {
            return _money;
        }

        set
        {
            _money = value;
        }
    }

    public int Exp
    {
        get
        {
            return _exp;
        }

        set
        {
            _exp = value;
        }
    }

    public int RandomReward
    {
        get
        {
            return _randomReward;
        }

        set
        {
            _randomReward = value;
        }
    }

    public int LevelNeed
    {
        get
        {
            return _levelNeed;
        }

        set
        {
            _levelNeed = value;
        }
    }

    public int RecommendFightAbility
    {
        get
        {
            return _recommendFightAbility;
        }

        set
        {
            _recommendFightAbility = value;
        }
    }

    /// <summary>
    /// Returns the stored array itself, so changes a caller makes to its elements show up in this
    /// config.
    /// </summary>
    public RevealItem[] RevealItem
    {
        get
        {
            return _revealItem;
        }

        set
        {
            _revealItem = value;
        }
    }

    public void ParseRevealItem(string text)
    {
        _revealItem = ConfigLoader.ParseArrayOfStruct<RevealItem>(text);    
    }

    public void ParseMonsterID(string text)
    {
        _monsterID = ConfigLoader.Split(text, ';');

        // The warning fires only in debug builds and the empty array is still stored, so code that
        // indexes MonsterID must handle zero entries.
        if (_monsterID.Length == 0 && Global.DEBUG)
        {
            Debug.LogWarning("DestinyConfig MonsterID Is Empty!");
        }
    }
}
