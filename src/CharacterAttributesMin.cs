/*
 * Holds six float attributes and changes them in place by clearing, copying, adding, subtracting
 * or scaling. The two typed Add overloads each send one value to a single field chosen by its
 * attribute type. The AttributeTypeValueEx overload first works out that value from a level and an
 * enhancement factor. ToString builds its text in a StringBuilder shared through Global.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

[System.Serializable]
public class CharacterAttributesMin
{
    //初始攻击力
    public float atk;
    //初始防御力
    public float def;
    //初始暴击率
    public float crit;
    public float hp;
    public float mp;
    public float sta;

    public CharacterAttributesMin()
    {
    }

    public void Clear()
    {
        // The chained assignment sets all six fields to 0 in one statement.
        atk = def = mp = crit = sta = hp = 0;
    }

    /// <summary>
    /// Copies all six fields from right, which must not be null.
    /// </summary>
    public void Set(CharacterAttributesMin right)
    {
        this.atk   = right.atk;
        this.def   = right.def;
        this.mp    = right.mp;
        this.crit  = right.crit;
        this.sta   = right.sta;
        this.hp   = right.hp;
    }

    /// <summary>
    /// Copies only the six fields that match by name from a full CharacterAttributes; its other
    /// members are left out.
    /// </summary>
    public void Set(CharacterAttributes right)
    {
        this.atk   = right.atk;
        this.def   = right.def;
        this.mp    = right.mp;
        this.crit  = right.crit;
        this.sta   = right.sta;
        this.hp    = right.hp;
    }

    public void Add(CharacterAttributesMin right)
    {
        this.atk   += right.atk;
        this.def   += right.def;
        this.mp    += right.mp;
        this.crit  += right.crit;
        this.sta   += right.sta;
        this.hp    += right.hp;
    }

    /// <summary>
    /// The type code is cast to AttributeType; Sp adds to sta, and any unmatched type leaves every
    /// field unchanged.
    /// </summary>
    public void Add(AttributeTypeValue attribute)
    {
        switch((AttributeType)attribute.type)
        {
            case AttributeType.Atk: 
                this.atk  += attribute.value;
                break;
            case AttributeType.Def:
                this.def  += attribute.value;
                break;
            case AttributeType.Crit: 
                this.crit += attribute.value;
                break;
            case AttributeType.Hp: 
                this.hp   += attribute.value;
                break;
            case AttributeType.Mp: 
                this.mp   += attribute.value;
                break;
            case AttributeType.Sp: 
                this.sta  += attribute.value;
                break;
            default: break;
        }
    }

    public void Add(AttributeTypeValueEx attribute, int level = 1, float enhance = 1.0f)
    {
        // GetValue runs before the switch, so it is called even for a type that matches no case;
        // with the defaults the level is 1 and the factor is 1.0.
        float v = attribute.GetValue(level, enhance);
        switch((AttributeType)attribute.type)
        {
            case AttributeType.Atk: 
                this.atk  += v;
                break;
            case AttributeType.Def:
                this.def  += v;
                break;
            case AttributeType.Crit: 
                this.crit += v;
                break;
            case AttributeType.Hp: 
                this.hp   += v;
                break;
            case AttributeType.Mp: 
                this.mp   += v;
                break;
            case AttributeType.Sp: 
                this.sta  += v;
                break;
            default: break;
        }
    }

    /// <summary>
    /// Subtracts field by field with no clamping, so any field can go below zero.
    /// </summary>
    public void Sub(CharacterAttributesMin right)
    {
        this.atk   -= right.atk;
        this.def   -= right.def;
        this.mp    -= right.mp;
        this.crit  -= right.crit;
        this.sta   -= right.sta;
        this.hp    -= right.hp;
    }
    
    /// <summary>
    /// Scales all six fields, crit included; for example v = 1.5 turns atk 10 into 15.
    /// </summary>
    public void MultiplyBy(float v)
    {
        atk    *= v;
        def    *= v;
        mp     *= v;
        crit   *= v;
        sta    *= v;
        hp    *= v;
    }
   
    public override string ToString()
    {
        // The builder is shared, so it is cleared first, and sb.ToString returns a new string that
        // later reuse of the builder cannot change.
        var sb = Global.defaultStringBuilder;
        sb.Clear();
        
        sb.Append("生命:" + hp)
            .Append(" 灵力:" + mp)
            .Append(" 耐力:" + sta)
            
            .Append(" 攻击:" + atk)
            .Append(" 防御:" + def)
            .Append(" 暴击:" + crit)
            ;
        
        return sb.ToString();
    }
  
    
}
