/*
 * Pools player title HUD objects under this object. GetPlayerTittle reuses a released instance
 * when one is waiting, or else instantiates the prefab and attaches it as a child; either way it
 * activates the object before returning it. ReleasePlayerTittle deactivates an instance and puts
 * it back in the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleSceneHUDRoot : SceneSingleton<BattleSceneHUDRoot>
{
    public GameObject playerTittlePrefab;

	GameObject _cachedGo;
	List<GameObject> _playerTittleList = new List<GameObject>();

	protected override void Awake()
	{
		base.Awake();
		if (playerTittlePrefab == null && Global.DEBUG)
		{
            Debug.LogError("BattleSceneHUDRoot component not bind!");
        }
		_cachedGo = gameObject;
	}

	public GameObject GetPlayerTittle()
	{
		GameObject tittle = null;
		if(_playerTittleList.Count > 0)
		{
			// Takes from the front, so pooled titles are handed out in the order they were
			// released.
			tittle = _playerTittleList[0];
			_playerTittleList.RemoveAt(0);
		}else{
			tittle = Instantiate(playerTittlePrefab) as GameObject;
			NGUITools.AttachChild(_cachedGo,tittle);
		}
		tittle.SetActive(true);
		return tittle;
	}

	public void ReleasePlayerTittle(GameObject tittle)
	{
		tittle.SetActive(false);
		_playerTittleList.Add(tittle);
	}
}
