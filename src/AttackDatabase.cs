/*
 * Stores lists of AttackBlock and keeps a static registry of every deserialised database, so an
 * attack can be found by a packed 32-bit id, by name, or by database name and attack name. A
 * packed id holds the database id in the high 16 bits and the block's id16 in the low 16 bits.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class AttackDatabase : MonoBehaviour, ISerializationCallbackReceiver {
    public int databaseID;
    public string databaseName = "Attack Db";
    public List<AttackBlock> items = new List<AttackBlock>();

    private static List<AttackDatabase> _databaseList = new List<AttackDatabase>();
    #region MonoBehaviour Methods
    public static List<AttackDatabase> DatabaseList {
        get { return _databaseList; }
    }

    /// <summary>
    /// Unity may deserialise the same object more than once; it is added to the registry only
    /// once.
    /// </summary>
    public void OnAfterDeserialize() {
        if (!_databaseList.Contains(this)) {
            _databaseList.Add(this);
        }
    }

    public void OnBeforeSerialize() {}

    /// <summary>
    /// Removes itself from the static registry so lookups stop finding it once it is destroyed.
    /// </summary>
    private void OnDestroy() {
        _databaseList.Remove(this);
    }
    #endregion

    #region Find Methods
    private AttackBlock GetItem(int id16) {
        for (int i = 0, imax = items.Count; i < imax; ++i) {
            AttackBlock ab = items[i];
            if (ab.id16 == id16) {
                return ab;
            }
        }
        return null;
    }

    private static AttackDatabase GetDatabase(int dbID) {
        for (int i = 0, imax = DatabaseList.Count; i < imax; ++i) {
            AttackDatabase adb = DatabaseList[i];
            if (adb.databaseID == dbID) {
                return adb;
            }
        }
        return null;
    }

    public static AttackBlock FindByID(int id32) {
        // For example, id32 0x00030007 selects databaseID 3 and id16 7; the result is null if
        // either one is missing.
        AttackDatabase db = GetDatabase(id32 >> 16);
        return (db != null) ? db.GetItem(id32 & 0xFFFF) : null;
    }

    /// <summary>
    /// Returns the first match in registry order, so a name that appears in more than one database
    /// resolves to the database registered first.
    /// </summary>
    public static AttackBlock FindByName(string exact) {
        for (int i = 0, imax = DatabaseList.Count; i < imax; ++i) {
            AttackDatabase adb = DatabaseList[i];
            for (int j = 0, jmax = adb.items.Count; j < jmax; ++j) {
                AttackBlock block = adb.items[j];
                if (block.name == exact) {
                    return block;
                }
            }
        }
        return null;
    }

    public static AttackBlock FindByName(string dbName, string attackName) {
        for (int i = 0, imax = DatabaseList.Count; i < imax; ++i) {
            AttackDatabase adb = DatabaseList[i];
            if (adb.databaseName.Equals(dbName)) {
                 for (int j = 0, jmax = adb.items.Count; j < jmax; ++j) {
                    AttackBlock block = adb.items[j];
                    if (block.name.Equals(attackName)) {
                        return block;
                    }
                }               
            }
        }
        return null;
    }

    /// <summary>
    /// The inverse of FindByID: the item is found by reference, then its id is packed. For example,
    /// databaseID 2 and id16 5 give 131077. Returns -1 if no registered database holds the item.
    /// </summary>
    public static int FindItemID(AttackBlock item) {
        for (int i = 0, imax = DatabaseList.Count; i < imax; ++i) {
            AttackDatabase adb = DatabaseList[i];
            if (adb.items.Contains(item)) {
                return (adb.databaseID << 16 | item.id16);
            }
        }
        return -1;
    }
    #endregion
}
