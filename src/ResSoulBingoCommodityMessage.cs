/*
 * Carries a list of int commodity ids as a short count followed by each id. Deserialize rebuilds
 * the list in the same order.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The soul bingo commodities the player bought.
/// </summary>
public class ResSoulBingoCommodityMessage : Message {

    /// <summary>
    /// Ids keep their received order, and duplicates are kept as they are.
    /// </summary>
    private List<int> _commodityIds = new List<int>();

    public ResSoulBingoCommodityMessage()
    {
    }

    public override void Serialize(Stream stream) {
        // The count is cast to short, so the list must stay at or under 32767 ids.
        SerializeUtils.WriteShort(stream, (short)_commodityIds.Count);
        for (int i = 0; i < _commodityIds.Count; i ++) {
            SerializeUtils.WriteInt(stream, _commodityIds[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _commodityIds = new List<int>();
        int _commodityIdsLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _commodityIdsLength; i ++) {
            _commodityIds.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public List<int> GetCommodityIds () {
        return this._commodityIds;
    }
    /// <summary>
    /// Stores the caller's list by reference, so the caller's later changes are serialised too.
    /// </summary>
    public void SetCommodityIds (List<int> commodityIds) {
        this._commodityIds = commodityIds;
    }

    public override int GetId () {
        return 970203;
    }
}
