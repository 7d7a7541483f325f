/*
 * Carries a list of AchievementInfo as a short count followed by that many beans. Serialize writes
 * the count and then each entry in list order, and Deserialize reads the count and rebuilds the
 * list in that order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Pushes the whole achievement list. Id 900241.
/// </summary>
public class ResAchievementInfosMessage : Message
{
    private List<AchievementInfo> _achieveInfo = new List<AchievementInfo>();

    public ResAchievementInfosMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count is narrowed to short, so the list must hold at most 32767 entries for the
        // written count to match the entries that follow it.
        SerializeUtils.WriteShort(stream, (short)_achieveInfo.Count);
        for (int i = 0; i < _achieveInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _achieveInfo[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _achieveInfo = new List<AchievementInfo>();
        short achieveInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < achieveInfoCount; i++)
        {
            _achieveInfo.Add(SerializeUtils.ReadBean<AchievementInfo>(stream));
        }
    }

    /// <summary>
    /// Returns the live list, so entries added through it are what Serialize writes next.
    /// </summary>
    public List<AchievementInfo> GetAchieveInfo()
    {
        return _achieveInfo;
    }

    public override int GetId()
    {
        return 900241;
    }
}
