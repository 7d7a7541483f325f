/*
 * One box in the training box view, with three display states. Covered shows an attribute icon
 * chosen by type. Revealed shows a bomb icon or a number. The third state, set by OpenBox and
 * PlayFire, shows both the cover and open sprites with the contents hidden. On click, the stored
 * index goes to SpecialTrainingMgr.OpenTrainingBox.
 */
using UnityEngine;

public class TrainingBoxItem : MonoBehaviour {

    public UISprite openSpr;
    public UISprite coverIco;
    public UILabel numLabel;
    public UISprite bombIco;
    public OneTimeEffect attributeEffect;
    public OneTimeEffect multiplyEffect;

    private int _index;

    private void Awake()
    {
        if (numLabel == null || bombIco == null || coverIco == null || openSpr == null || attributeEffect == null
            || multiplyEffect == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("TrainingBoxItem bind error");
            }
            return;
        }
    }

    public void ResetBoxInfo(int index, AttributeType type)
    {
        _index = index;
        coverIco.gameObject.SetActive(true);
        openSpr.gameObject.SetActive(false);
        var configManager = Singleton<ConfigManager>.Instance;
        int iconId = configManager.IconConfig.GetIconId(IconSystemId.SpecialTrainingIco, (int)type);
        ResourceConfig config = null;
        // If no icon resource is found, the cover keeps the sprite and atlas it already had.
        ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out config);
        if (resource != null)
        {
            coverIco.spriteName = resource.iconSprite;
            coverIco.atlas = config.IconAtlas;
        }
    }

    public void UpdateBoxInfo(TrainingBoxInfo boxInfo, bool isPlayOpenEffect = false)
    {
        coverIco.gameObject.SetActive(false);
        openSpr.gameObject.SetActive(true);
        // The index from the box info overrides the one set by ResetBoxInfo.
        _index = boxInfo.Index;
        if (boxInfo.Type == TrainingBoxType.Bomb)
        {
            bombIco.gameObject.SetActive(true);
            numLabel.gameObject.SetActive(false);
        }
        else
        {
            bombIco.gameObject.SetActive(false);
            numLabel.gameObject.SetActive(true);
            // Level boxes show EffectValue rounded to an integer; other non-bomb types show Value
            // as is.
            if (boxInfo.Type == TrainingBoxType.Level)
            {
                numLabel.text = string.Format(LanUtil.GetLanStr(5912), MathUtil.RoundToInt(boxInfo.EffectValue));
            }
            else
            {
                numLabel.text = string.Format(LanUtil.GetLanStr(5911), boxInfo.Value);
            }
        }
        // Effects play only on request, so redrawing an already opened box stays silent.
        if (isPlayOpenEffect)
        {
            ShowOpenEffect(boxInfo.Type);
        }
    }

    public void OpenBox()
    {
        coverIco.gameObject.SetActive(true);
        openSpr.gameObject.SetActive(true);
        bombIco.gameObject.SetActive(false);
        numLabel.gameObject.SetActive(false);
    }

    public void PlayFire(TrainingBoxType type)
    {
        coverIco.gameObject.SetActive(true);
        openSpr.gameObject.SetActive(true);
        bombIco.gameObject.SetActive(false);
        numLabel.gameObject.SetActive(false);
        // Same display as OpenBox, plus the effect for the given type.
        ShowOpenEffect(type);
    }

    private void ShowOpenEffect(TrainingBoxType type)
    {
        // Only the Level and Multiple types have an effect; bombs and any other type play nothing.
        if (type == TrainingBoxType.Level)
        {
            attributeEffect.ForcePlayEffect();
        }
        else if (type == TrainingBoxType.Multiple)
        {
            multiplyEffect.ForcePlayEffect();
        }
    }

    private void OnClick()
    {
        Singleton<GameManager>.Instance.SpecialTrainingMgr.OpenTrainingBox(_index);
    }
}
