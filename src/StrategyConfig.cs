using System;
using UnityEngine;

/// <summary>
/// 攻略 One strategy entry: its texts and the FAQ buttons that lead to systems.
/// </summary>
[Serializable]
public class StrategyConfig
{
    [SerializeField] int _id;
    [SerializeField] int _strategyTitleID;
    [SerializeField] int _strategyContentID;
    [SerializeField] int _buttonNameID;
    [SerializeField] int[] _useFAQ;
    [SerializeField] TextTargetSystem[] _fAQTargetSystem;

    public int Id { get { return _id; } }
    public int StrategyTitleID { get { return _strategyTitleID; } }
    public int StrategyContentID { get { return _strategyContentID; } }
    public int ButtonNameID { get { return _buttonNameID; } }
    public int[] UseFAQ { get { return _useFAQ; } }
    public TextTargetSystem[] FAQTargetSystem { get { return _fAQTargetSystem; } }
}
