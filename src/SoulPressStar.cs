/*
 * Draws the soul-press stage label, the star row and the fight power. Init redraws the stars and
 * sets the fight power text without animation. After that, manager events update the stars and
 * roll the number up, but only while the object is active in the hierarchy. _preFightAbility holds
 * the last shown value: a rise rolls up from it, and an equal or lower value snaps to the new
 * number.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SoulPressStar : MonoBehaviour
{
    public UILabel labelStage = null;
    public UISprite[] starList = null;
    public UILabel fightPowerLabel = null;
    public TextRoll fightPowerRoll;
    public float increaseSpeed = 1f;
    /// <summary>
    /// Runs only when fight power rises, after the roll animation starts.
    /// </summary>
    public EventDelegate onFightAbilityChange = new EventDelegate();
    public UIGrid gridStar = null;
    public List<Color> stageColor = null;

    /// <summary>
    /// The fight power last shown, and the start point of the next roll.
    /// </summary>
    private float _preFightAbility;

    private void Awake()
    {
        if (this.labelStage == null ||
            this.fightPowerLabel == null ||
            this.gridStar == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("SoulPressStar component not bind!");
            }
        }

        SoulPressMgr soulPressMgr = Singleton<GameManager>.Instance.SoulPressMgr;
        soulPressMgr.AttributesChangedEvent += this.OnAttributesChanged;
        soulPressMgr.OnSoulPressChangeEvent += this.OnSoulPressChange;
    }

    private void OnDestroy()
    {
        GameManager gameMgrTemp = Singleton<GameManager>.Instance;
        if (gameMgrTemp != null)
        {
            gameMgrTemp.SoulPressMgr.AttributesChangedEvent -= this.OnAttributesChanged;
            gameMgrTemp.SoulPressMgr.OnSoulPressChangeEvent -= this.OnSoulPressChange;
        }
    }

    private void OnAttributesChanged()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        this.UpdateFightPowerRoll();
    }

    private void OnSoulPressChange(SoulPressChangeType type)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        this.UpdateStar();
    }

    public void Init()
    {
        this.UpdateStar();
        this.InitFightPower();
    }

    private void UpdateStar()
    {
        var unActiveMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
        var soulPressManager = Singleton<GameManager>.Instance.SoulPressMgr;
        int curStar = soulPressManager.CurStar;
        int curStageMaxStar = soulPressManager.CurStageMaxStar;

        int i = 0;
        // Example with 5 max stars and curStar 3: stars 0 to 2 use the normal material, 3 and 4
        // are desaturated, and the rest are hidden. starList needs at least curStageMaxStar
        // entries.
        for (; i < curStageMaxStar; ++i)
        {
            UISprite star = this.starList[i];
            star.CustomMaterial = i <= (curStar - 1) ? null : unActiveMaterial;
            star.gameObject.SetActive(true);
        }
        for (; i < this.starList.Length; ++i)
        {
            this.starList[i].gameObject.SetActive(false);
        }

        this.labelStage.text = string.Format(LanUtil.GetLanStr(2404), soulPressManager.CurStage);
        // Every three stages share a color: stages 1 to 3 use index 0 and stages 4 to 6 use index
        // 1. Integer division truncates, so stage 0 also gives index 0. Indexes past the list fall
        // back to green.
        int colorIndex = (soulPressManager.CurStage - 1) / 3;
        this.labelStage.color = colorIndex < this.stageColor.Count ? this.stageColor[colorIndex] : Color.green;

        this.gridStar.Reposition();
    }

    private void InitFightPower()
    {
        float fightPower = this.GetCurFightPower();
        // The shared builder is cleared first so text from earlier use can't leak in.
        StringBuilder builder = Global.defaultStringBuilder;
        builder.Clear();
        this.fightPowerLabel.text = builder.AppendFormat(LanUtil.GetLanStr(4360), Mathf.CeilToInt(fightPower)).ToString();
        this._preFightAbility = fightPower;
    }

    private void UpdateFightPowerRoll()
    {
        float fightPower = this.GetCurFightPower();

        // An equal or lower value is written directly with no roll, for example after a reset.
        if (fightPower <= this._preFightAbility)
        {
            this.InitFightPower();
        }
        else
        {
            // Both values are rounded up, matching the text that InitFightPower writes.
            this.fightPowerRoll.UpdateAttibute(Mathf.CeilToInt(fightPower), LanUtil.GetLanStr(4360), this.increaseSpeed, Mathf.CeilToInt(this._preFightAbility));
            this.onFightAbilityChange.Execute();
        }
        this._preFightAbility = fightPower;
    }

    private float GetCurFightPower()
    {
        CharacterAttributesMin soulPressAttr = Singleton<GameManager>.Instance.SoulPressMgr.Attributes;
        return SoulPressMgr.GetSoulPressFightPower(soulPressAttr);
    }
}
