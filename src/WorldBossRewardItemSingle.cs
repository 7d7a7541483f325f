/*
 * Fills one rank reward row: a label naming the rank tier and a grid of item icons, one per
 * reward. Icons already under the grid are reused, extra ones are cloned from the first icon, and
 * unused ones are hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldBossRewardItemSingle : MonoBehaviour {

	public 	UILabel				rankStringLabel;
	public 	UIGrid 				itemGrid;
	private	int					_rankMin;
	private	int					_rankMax;
	private	string				_rankString = string.Empty;
	private List<ItemRewardInfo>	_itemList = new List<ItemRewardInfo>();
	private List<ItemIconInfo>		_iconList = new List<ItemIconInfo>();
	private ItemIconInfo			_templateIcon ;

	void Awake(){

		if( rankStringLabel == null || itemGrid == null) log ("rankStringL, itemG can not null");

		// Collects the existing icons. The first one becomes the clone template, so the grid needs
		// at least one icon.
		itemGrid.GetComponentsInChildren<ItemIconInfo>(_iconList);
		_templateIcon = _iconList[0];
	}
	
	public void SetItemRewardInfo(WorldBossRewardItem _info){

		_rankString = string.Empty;
		_rankMin = _info.MinRank;
		_rankMax = _info.MaxRank;
		// MinRank 0 marks the last-hit reward, equal bounds show a single rank, and anything else
		// shows a range such as 11-20.
		if(_rankMin == 0){
			_rankString = "最后一击";
		}else if(_rankMin == _rankMax){
			if( _rankMin <= 10 )
			{
				_rankString = string.Format("第{0}名",_rankMin);
			}else{
				_rankString = string.Format("第{0}名",_rankMin);
			}
		}else{
			_rankString = string.Format("{0}-{1}",_rankMin,_rankMax);
		}

		_itemList.Clear();
		_itemList.AddRange(_info.GetItemList());
		UpdateRewardInfoSingle();
	}

	private void UpdateRewardInfoSingle(){

		if( _rankString == string.Empty )
		{
			log (string.Format("updatefunc rankString can not empty! min -> {0}  max -> {1}",_rankMin,_rankMax));
			gameObject.SetActive(false);
			return;			
		}
		rankStringLabel.text = _rankString;
		ItemIconInfo icon = null;

		for(int i = 0;i < _itemList.Count; i ++){

			ItemRewardInfo reward = _itemList[i];
			if( i < _iconList.Count)
			{
				icon = _iconList[i];
			}else{
				Transform template = _templateIcon.transform;
				// A clone of the template goes under the same parent with the same scale, and it
				// stays in the pool for later rows.
				icon = (ItemIconInfo)MonoBehaviour.Instantiate(_templateIcon, template.position, template.rotation);
				icon.transform.parent = template.parent;
				icon.transform.localScale = template.localScale;
				_iconList.Add(icon);
			}
			
			icon.SetItem(reward.ItemId, reward.ItemCount, null, 0);
			icon.gameObject.SetActive(true);
		}

		// Icons beyond the reward count stay pooled but hidden. With 5 icons and 2 rewards,
		// indexes 2 to 4 are hidden.
		for(int i = _itemList.Count; i < _iconList.Count; i ++ ){
			
			_iconList[i].gameObject.SetActive(false);
		}
		itemGrid.sorting = UIGrid.Sorting.Horizontal;
		itemGrid.Reposition();
	}

	void log(string str)
	{
		if (Global.DEBUG)
		{
			Debug.Log (str);
		}
	}
}
