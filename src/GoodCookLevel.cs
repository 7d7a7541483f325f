/*
 * Drives one cook-result indicator. InitCook greys the icon and hides the text. StartCook plays
 * the cooking effect. FinishCook stops it, then either restores the icon's colour, shows the text
 * and plays the good effect, or plays the bad effect alone. Every effect change stops the previous
 * effect first.
 */
using UnityEngine;

public class GoodCookLevel : MonoBehaviour
{
    public UISprite goodIconSprite;
    public GameObject goodTextObj;

    public string cookingEffectName;
    public string goodCookEffectName;
    public string badCookEffectName;
    public OneTimeEffect oneTimeEffect;
    
    public void InitCook()
    {
        goodIconSprite.CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
        goodTextObj.SetActive(false);
    }

    public void StartCook()
    {
        oneTimeEffect.StopEffect();
        oneTimeEffect.PlayEffectEx(cookingEffectName);
    }

    public void FinishCook(bool isGood)
    {
        oneTimeEffect.StopEffect();
        if (isGood)
        {
            goodIconSprite.CustomMaterial = null;
            goodTextObj.SetActive(true);
            oneTimeEffect.PlayEffectEx(goodCookEffectName);
        }
        else
        {
            oneTimeEffect.PlayEffectEx(badCookEffectName);
        }
    }
}
