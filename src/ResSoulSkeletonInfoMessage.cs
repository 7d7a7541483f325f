/*
 * Carries a skeleton id and two int lists of skill ids. Serialize writes the id, then each list as
 * a short count followed by that many ints, and Deserialize reads the same fields in the same
 * order into fresh lists. The lists are exposed by reference through Get/Set pairs, so callers
 * edit them in place.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The soul skeleton with its active and enabled skills.
/// </summary>
public class ResSoulSkeletonInfoMessage : Message {

    private int _skeletonId;
    private List<int> _activeSkillList = new List<int>();
    private List<int> _enableSkillList = new List<int>();

    public ResSoulSkeletonInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _skeletonId);
        // The count is cast to short, so each list must stay within short's range for the reader
        // to get the right length. For skeleton 5 with active skills [1, 2] and none enabled, the
        // stream holds 5, 2, 1, 2, 0.
        SerializeUtils.WriteShort(stream, (short)_activeSkillList.Count);
        for (int i = 0; i < _activeSkillList.Count; i ++) {
            SerializeUtils.WriteInt(stream, _activeSkillList[i]);
        }
        SerializeUtils.WriteShort(stream, (short)_enableSkillList.Count);
        for (int i = 0; i < _enableSkillList.Count; i ++) {
            SerializeUtils.WriteInt(stream, _enableSkillList[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _skeletonId = SerializeUtils.ReadInt(stream);
        _activeSkillList = new List<int>();
        int _activeSkillListLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _activeSkillListLength; i ++) {
            _activeSkillList.Add(SerializeUtils.ReadInt(stream));
        }
        _enableSkillList = new List<int>();
        int _enableSkillListLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _enableSkillListLength; i ++) {
            _enableSkillList.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public int SkeletonId {
        get {
            return this._skeletonId;
        }
        set {
            this._skeletonId = value;
        }
    }

    public List<int> GetActiveSkillList () {
        return this._activeSkillList;
    }
    public void SetActiveSkillList (List<int> activeSkillList) {
        this._activeSkillList = activeSkillList;
    }

    public List<int> GetEnableSkillList () {
        return this._enableSkillList;
    }
    public void SetEnableSkillList (List<int> enableSkillList) {
        this._enableSkillList = enableSkillList;
    }

    public override int GetId () {
        return 962207;
    }
}
