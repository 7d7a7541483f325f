using System;
using UnityEngine;

/// <summary>
/// One stage of a character. Its Id folds character and stage together, see GetConfigId.
/// </summary>
[Serializable]
public class CharacterRankupConfig
{
    [SerializeField] int _id;
    [SerializeField] int _rankupStage;
    [SerializeField] int _rankupMoney;
    [SerializeField] ItemNeed[] _rankupItem;
    [SerializeField] int[] _skillList;
    [SerializeField] int[] _previewSkill;
    [SerializeField] TrainingBuffMaxLv[] _trainingMaxLv;

    public int Id { get { return _id; } }
    public int RankupStage { get { return _rankupStage; } }
    public int RankupMoney { get { return _rankupMoney; } }
    public ItemNeed[] RankupItem { get { return _rankupItem; } }
    public int[] SkillList { get { return _skillList; } }
    public int[] PreviewSkill { get { return _previewSkill; } }

    public static int GetConfigId(int charId, int stage)
    {
        return charId * 100 + stage;
    }

    /// <summary>
    /// The level cap of a training buff at this stage; a buff not listed gives a cap of 0.
    /// </summary>
    public TrainingBuffMaxLv GetTrainingMaxLv(int buffId)
    {
        for (int i = 0; i < _trainingMaxLv.Length; i++)
        {
            if (_trainingMaxLv[i].buffId == buffId)
            {
                return _trainingMaxLv[i];
            }
        }
        TrainingBuffMaxLv none = new TrainingBuffMaxLv();
        none.buffId = buffId;
        return none;
    }
}
