/*
 * Represents one main-group tab. Init stores the group and list position, clears the selection,
 * and shows the name, time window, icon and reward markers. A click on the bound button is
 * forwarded as SelectEvent carrying the group id. UpdateRewardStatus queries the camp manager each
 * time it runs, so calling it again refreshes the markers.
 */
using UnityEngine;

public class CampSpecialMainTabItem : MonoBehaviour
{
	public CustomButton select;

	public UISprite iconSpr;

	public UILabel nameLab;

	public UILabel timeLab;

	public GameObject canGetReward;

	public GameObject imgGetted;

	private bool _canGetReward;

	private int _mainGroup;

	private int _index;

	public int MainGroup
	{
		get
		{
			return _mainGroup;
		}
	}

	public bool IsSelect
	{
		get
		{
			return select.GetValue();
		}
		set
		{
			// _index is the camp's position in the manager's full list, so only the camp listed
			// first changes selection without a tween.
			bool doTween = _index != 0;
			select.SetValue(value, doTween);
		}
	}

	public bool CanGetReward
	{
		get
		{
			return _canGetReward;
		}
	}

	public event Callback<int> SelectEvent;

	private void Awake()
	{
		if (iconSpr == null || nameLab == null || timeLab == null || select == null || canGetReward == null || imgGetted == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("CampMainTabItem component not bind!");
			}
		}
		else
		{
			// The click is hooked only when every binding is present; otherwise the tab never
			// raises SelectEvent.
			select.SelectEvent += Select;
		}
	}

	private void OnDestroy()
	{
		if (select != null)
		{
			select.SelectEvent -= Select;
		}
	}

	public void Init(CampVoExtend campVo, int index)
	{
		_index = index;
		IsSelect = false;
		_mainGroup = campVo.MainGroup;
		nameLab.text = campVo.MainTab;
		// A StartTime of zero shows the no-time-window text instead of a formatted start and end.
		if (campVo.StartTime == 0)
		{
			timeLab.text = LanUtil.GetLanStr(129502);
		}
		else
		{
			string timeFormat = StringBuilderExtension.GetTimeFormat(campVo.StartTime);
			string timeFormat2 = StringBuilderExtension.GetTimeFormat(campVo.OverTime);
			timeLab.text = string.Format(LanUtil.GetLanStr(129504), timeFormat, timeFormat2);
		}
		iconSpr.spriteName = campVo.TabImg;
		// The sprite is resized to its native pixel size after each change of sprite name.
		iconSpr.MakePixelPerfect();
		UpdateRewardStatus();
	}

	private void Select()
	{
		if (this.SelectEvent != null)
		{
			this.SelectEvent(_mainGroup);
		}
	}

	public void UpdateRewardStatus()
	{
		CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
		// The claimable marker and the all-collected marker are set independently, so both can
		// show at the same time.
		bool canGet = campSpecialMgr.CanGetReward(_mainGroup, 0);
		_canGetReward = canGet;
		canGetReward.SetActive(canGet);
		imgGetted.SetActive(campSpecialMgr.IsGetAllRewardByMainGroupId(_mainGroup));
	}
}
