/*
 * Fills the mood reward slots for one girl and shows her current mood icon. UpdateInfo copies each
 * entry of her mood list into the leading slots, puts her special mood into the slot right after
 * them, and then looks up the mood for her current emotion.
 */
using UnityEngine;

/// <summary>
/// 奖励预览
/// </summary>
public class GirlDatingRewardPreview : MonoBehaviour
{
    /// <summary>
    /// 心情数量
    /// </summary>
    private const int EMOTION_COUNT = 4;

    /// <summary>
    /// This is a struct, so a copied slot still refers to the same icon and label objects, and
    /// writes made through the copy reach the scene.
    /// </summary>
    [System.Serializable]
    public struct GirlMoodReward
    {
        public ItemIconInfo item;
        public UILabel lable;
    }

    /// <summary>
    /// 四种心情
    /// </summary>
    public GirlMoodReward[] girlRewardList;

    /// <summary>
    /// 当前姑娘心情
    /// </summary>
    public IconController emotionIcon;

    private void Awake()
    {
        bool error = false;
        // Awake expects exactly EMOTION_COUNT slots and a bound icon. It only logs in debug builds
        // when they are missing.
        if (girlRewardList.Length != EMOTION_COUNT)
        {
            error = true;
        }

        if(emotionIcon == null)
        {
            error = true;
        }

        if (error)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Component not bind!");
            }
            return;
        }        
    }

    /// <summary>
    /// 更新姑娘信息详情
    /// </summary>
    public void UpdateInfo(GirlEntity entity)
    {
        ConfigManager m_Config = ConfigManager.Instance;
        GirlConfig girlCfg = m_Config.GirlConfig.GetConfigById(entity.Info.GirlId);

        IdPair[] list = girlCfg.MoodList;
        // The counter is kept outside the loop so it points at the slot for the special mood
        // afterwards. Example: three moods fill slots 0 to 2, and the special mood goes into slot
        // 3.
        int i = 0;
        for (; i < list.Length; ++i )
        {
            int itemId = list[i].id;
            GirlMoodConfig moodConfig = m_Config.GirlMoodConfig.GetConfigById(itemId);
            GirlDatingRewardPreview.GirlMoodReward girlReward = girlRewardList[i];

            girlReward.item.SetItem(moodConfig.ItemId, null, 0);
            girlReward.lable.text = LanUtil.GetLanStr(moodConfig.TextId);
            
        }
        GirlMoodConfig specialConfig = m_Config.GirlMoodConfig.GetConfigById(girlCfg.SpecialMoodId);
        GirlDatingRewardPreview.GirlMoodReward specReward = girlRewardList[i];
        specReward.item.SetItem(specialConfig.ItemId, null, 0);
        specReward.lable.text = LanUtil.GetLanStr(specialConfig.TextId);


        //更新当前心情
        GirlMoodConfig mood = m_Config.GirlMoodConfig.GetConfigById(entity.Info.Emotion);
        // If no mood config matches the current emotion, the icon keeps its previous picture.
        if (mood != null)
        {
            emotionIcon.SetIconRaw(mood.PictureId, LanUtil.GetLanStr(mood.TextId));
        }
        
    }
}
