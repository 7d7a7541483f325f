/*
 * Holds one NPC row: its Id, which NpcConfigs uses as the key, and an integer Name id, each behind
 * an unchecked get/set property.
 */
using System;
using UnityEngine;

[Serializable()]
public class NpcConfig {

    [SerializeField]
    private int _id;   // NPCID
    [SerializeField]
    private int _name;   // 名字

    public int Id {
        get {
            return this._id;
        }
        set {
            this._id = value;
        }
    }
    public int Name {
        get {
            return this._name;
        }
        set {
            this._name = value;
        }
    }
}
