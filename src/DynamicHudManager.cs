/*
 * Scene-wide singleton that holds the battle's floating-text HUD components. It also holds the
 * colour, duration and font-scale settings for each kind of battle text: soul-press hurt,
 * critical, hurt, recovery, failed action and restraint. Awake runs the base singleton setup and
 * then only reports missing bindings in debug builds.
 */
using UnityEngine;


/// <summary>
/// 战斗中浮动文字管理，会直接block上的浮动文字分离出来
/// </summary>

public class DynamicHudManager : SceneSingleton<DynamicHudManager> {

	/// <summary>
	/// 战斗hud文字 
	/// </summary>
    public UnifiedHudText defaultHudText;

	/// <summary>
	/// 当前技能的paop
	/// </summary>
	public UnifiedHudText castSkillFailedHudText;

    /// <summary>
    /// 声音字样飘窗
    /// </summary>
    public SoundWordHud soundWordHud;

	#region   战斗中各种字的

    /// <summary>
    /// Each kind of text has a colour, a display duration and a font scale. They default to white,
    /// 0.1 and 1.0 until they are set in the inspector.
    /// </summary>
    public Color soulPressHurtColor = Color.white;
    public float soulPressHurtDuration = 0.1f;
    public float soulPressHurtFontScale = 1.0f;

	/// <summary>
	/// 暴击字样
	/// </summary>
    public Color cirtHurtColor = Color.white;
    public float cirtHurtDuration = 0.1f;
    public float cirtHurtFontScale = 1.0f;
    /// <summary>
    /// 伤害字样
    /// </summary>
    public Color hurtColor = Color.white;
    public float hurtDuration = 0.1f;
    public float hurtFontScale = 1.0f;
    /// <summary>
    /// 恢复字样
    /// </summary>
    public Color recoverColor = Color.white;
    public float recoverDuration = 0.1f;
    public float recoverFontScale = 1.0f;

    /// <summary>
    /// actionFailed字样
    /// </summary>
    public Color actionFailedColor = Color.white;
    public float actionFailedDuration = 0.1f;
    public float actionFailedScale = 1.0f;
    /// <summary>
    /// 压制字样
    /// </summary>
    public Color restrainColor = Color.white;
    public float restrainDuration = 0.1f;
    public float restrainScale = 1.0f;

    #endregion

    
    protected override void Awake()
    {
        base.Awake();
		if(defaultHudText == null || castSkillFailedHudText == null || soundWordHud == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogError("DynamicHudManager component not bind!");
			}
		}
    }    

    public void PlaySoundWordEffect(string name, Vector3 positon)
    {
    }
    
}
