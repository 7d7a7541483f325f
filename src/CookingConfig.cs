/*
 * A read-only record that Unity's serializer fills through the private [SerializeField] fields.
 * Each property exposes one field with no setter, so code can read a food's data but not change
 * it.
 */
using System;
using UnityEngine;

/// <summary>
/// One food: its level, material and what eating it gives.
/// </summary>
[Serializable]
public class CookingConfig
{
    [SerializeField] int _foodId;
    [SerializeField] int _foodName;
    [SerializeField] int _foodLevel;
    /// <summary>
    /// The getter hands out the stored array itself, not a copy.
    /// </summary>
    [SerializeField] ItemNeed[] _material;
    [SerializeField] int _addEnergy;
    [SerializeField] int _addGold;
    [SerializeField] int _addCookExp;
    [SerializeField] int _fightAbility;

    public int FoodId { get { return _foodId; } }
    public int FoodName { get { return _foodName; } }
    public int FoodLevel { get { return _foodLevel; } }
    public ItemNeed[] Material { get { return _material; } }
    public int AddEnergy { get { return _addEnergy; } }
    public int AddGold { get { return _addGold; } }
    public int AddCookExp { get { return _addCookExp; } }
    public int FightAbility { get { return _fightAbility; } }
}
