/*
 * Connects four gang function buttons to their screens. Activity, build and wish open panels
 * through the UI manager, and the gang bag opens through the main scene's target system. Buttons
 * are bound only when all four are assigned; otherwise none respond.
 */
using UnityEngine;
/// <summary>
/// 帮派功能列表界面
/// </summary>
public class GangFunctionListPanel : MonoBehaviour
{
	/// <summary>
	/// 帮派活动
	/// </summary>
	public UIButton gangAcitivityBtn;
	/// <summary>
	/// 帮派背包
	/// </summary>
	public UIButton gangBagBtn;
	/// <summary>
	/// 帮派建设
	/// </summary>
	public UIButton gangBuildBtn;
	/// <summary>
	/// 帮派祈福
	/// </summary>
	public UIButton gangWishBtn;

	private void Awake()
	{
		if ((gangAcitivityBtn == null) || (gangBagBtn == null) || (gangBuildBtn == null) || (gangWishBtn == null))
		{
			if (Global.DEBUG)
			{
				Debug.LogError("GangFunctionListPanel Bind Error: bind objects can not be null.");
			}
			return;
		}
		BindEvent();

	}

	private void BindEvent()
	{
		EventDelegate.Add(gangAcitivityBtn.onClick, OnGangAcitivityClick);
		EventDelegate.Add(gangBagBtn.onClick, OnGangBagClick);
		EventDelegate.Add(gangBuildBtn.onClick, OnGangBuildClick);
		EventDelegate.Add(gangWishBtn.onClick, OnGangWishClick);
	}
	private void OnGangAcitivityClick()
    {
		Singleton<UIManager>.Instance.OpenPanel(PanelType.GangActivityPanel);
    }
	private void OnGangBagClick()
    {
		var mainUI = SceneSingleton<MainSceneUIManager>.Instance;
		// Without a main scene UI manager the bag click does nothing; the target system is the
		// GangBag type with all parameters zero.
		if (mainUI != null)
		{
			TargetSystem ts = new TargetSystem();
			ts.systemType = (int)SystemType.GangBag;
			ts.param1 = 0;
			ts.param2 = 0;
			ts.param3 = 0;
			mainUI.OpenTargetSystem(ts);
		}
	}
	private void OnGangBuildClick()
    {
		Singleton<UIManager>.Instance.OpenPanel(PanelType.GangBuildPanel);
	}
	private void OnGangWishClick()
    {
		// The prayer list is initialized before the wish panel is opened.
		Singleton<GameManager>.Instance.GangWishMgr.InitGangPrayList();
		Singleton<UIManager>.Instance.OpenPanel(PanelType.GangWishPanel);
	}
}
