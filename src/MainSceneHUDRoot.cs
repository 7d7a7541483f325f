/*
 * Pools the main scene's HUD objects: NPC titles, player titles, bubbles and gang NPC titles. Each
 * Get method takes the first pooled object. If that pool is empty, it instantiates the matching
 * prefab and attaches it under this root instead, then activates the object. Each Release method
 * appends the object to the end of its pool. An object must be released only once, since a
 * duplicate entry would be handed out twice.
 */
using UnityEngine;
using System.Collections.Generic;

//主场景的HUD根节点
public class MainSceneHUDRoot : SceneSingleton<MainSceneHUDRoot>
{
    public GameObject npcTittlePrefab;
    public GameObject playerTittlePrefab;
    public GameObject bubblePrefab;
    public GameObject gangNPCTitilePrefab;

    /// <summary>
    /// Cached in Awake as the parent for new instances, so the Get methods rely on Awake having
    /// run.
    /// </summary>
    GameObject _cachedGo;

	List<GameObject> _npcTittleList = new List<GameObject>();
	List<GameObject> _playerTittleList = new List<GameObject>();
	List<GameObject> _bubbleList = new List<GameObject>();
    List<GameObject> _gangNPCTitleList = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();

		if(npcTittlePrefab == null || playerTittlePrefab == null || bubblePrefab == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogError("MainSceneHUDRoot component not bind!");
			}
		}

        _cachedGo = gameObject;
    }

	public GameObject GetBubble()
	{
		GameObject obj = null;

		if(_bubbleList.Count > 0)
		{
			obj = _bubbleList[0];
			_bubbleList.RemoveAt(0);
		}
		else
		{
			// Instantiate returns an Object, hence the cast. NGUITools.AttachChild parents the new
			// instance under this root.
			obj = GameObject.Instantiate(bubblePrefab) as GameObject;
            NGUITools.AttachChild(_cachedGo, obj);
		}

		obj.SetActive(true);

		return obj;
	}

	public void ReleaseBubble(GameObject bubble)
	{
		_bubbleList.Add(bubble);
	}

	public GameObject GetPlayerTittle()
	{
		GameObject obj = null;

		if(_playerTittleList.Count > 0)
		{
			obj = _playerTittleList[0];
			_playerTittleList.RemoveAt(0);
		}
		else
		{
			obj = GameObject.Instantiate(playerTittlePrefab) as GameObject;
            NGUITools.AttachChild(_cachedGo, obj);
		}

		obj.SetActive(true);

		return obj;
	}

	public void ReleasePlayerTittle(GameObject tittle)
	{
        // Only player titles are deactivated on release. Bubbles and NPC titles keep their active
        // state while pooled, until a Get call reactivates them.
        tittle.SetActive(false);
		_playerTittleList.Add(tittle);
	}

	public GameObject GetNpcTittle()
	{
		GameObject obj = null;

		if(_npcTittleList.Count > 0)
		{
			obj = _npcTittleList[0];
			_npcTittleList.RemoveAt(0);
		}
		else
		{
			obj = GameObject.Instantiate(npcTittlePrefab) as GameObject;
            NGUITools.AttachChild(_cachedGo, obj);
		}

		obj.SetActive(true);

		return obj;
	}

	public void ReleaseNpcTittle(GameObject tittle)
	{
		_npcTittleList.Add(tittle);
	}

    public GameObject GetGangNpcTittle()
    {
        GameObject obj = null;

        if (_gangNPCTitleList.Count > 0)
        {
            obj = _gangNPCTitleList[0];
            _gangNPCTitleList.RemoveAt(0);
        }
        else
        {
            obj = GameObject.Instantiate(gangNPCTitilePrefab) as GameObject;
            NGUITools.AttachChild(_cachedGo, obj);
        }

        obj.SetActive(true);

        return obj;
    }

    public void ReleaseGangNpcTittle(GameObject tittle)
    {
        _gangNPCTitleList.Add(tittle);
    }
}
