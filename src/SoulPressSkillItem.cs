/*
 * Shows one soul-press skill badge tied to stage. Init greys the sprite and shows the stage label
 * until the manager's current stage reaches that value. Clicking it opens the skill tips panel
 * with the texts for titleDesId and contentDesId.
 */
using UnityEngine;

public class SoulPressSkillItem : MonoBehaviour
{
    public UILabel labelStage;
    public UISprite skillImg;
    public UIEventTrigger btnSkill;
    public int titleDesId;
    public int contentDesId;
    public int stage;

    private void Awake()
    {
        EventDelegate.Add(this.btnSkill.onClick, this.OnShowSkill1Des);
    }

    private void OnShowSkill1Des()
    {
        this.ShowSkilDes(LanUtil.GetLanStr(this.titleDesId), LanUtil.GetLanStr(this.contentDesId));
    }

    public void Init()
    {
        int curStage = Singleton<GameManager>.Instance.SoulPressMgr.CurStage;
        // Example with stage 3 and current stage 2: the badge is desaturated and the label is
        // shown in color 14. At current stage 3 the material is cleared and the label is hidden.
        bool hasReach = curStage >= this.stage;
        this.skillImg.CustomMaterial = hasReach ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
        int colorId = hasReach ? 13 : 14;
        this.labelStage.color = SceneSingleton<ColorConfig>.Instance.GetColor(colorId);
        this.labelStage.gameObject.SetActive(!hasReach);
    }

    private void ShowSkilDes(string name, string des)
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        // The description is set only when OpenPanel reports success.
        if (uiMgr.OpenPanel(PanelType.SimpleSkillTipsPanel))
        {
            uiMgr.GetPanel(PanelType.SimpleSkillTipsPanel).GetComponent<SimpleSkillTipsPanel>().SetSkillDes(name, des);
        }
    }
}
