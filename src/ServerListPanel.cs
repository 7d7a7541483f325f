/*
 * Drives the server selection screen. It has a column of server group toggles (recommended,
 * last-played and normal groups) and two swapping lists: servers in the chosen group, and servers
 * the account last played with role details. Groups are built when the panel first starts opening,
 * and rebuilt whenever the login manager reports a new server list while the panel is open. Each
 * list pools UI items cloned from a template, grows without shrinking, and hides unused items. One
 * tracked server id is highlighted, and every exit route selects it, forces a connection and
 * returns to the login panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (OpenClosePanel))]
public class ServerListPanel : MonoBehaviour
{
	public UIButton returnButton;
	public UIButton changeServerButton;

	public UIGrid serverGroupGrid;
	public ServerGroupItem templateServerGroup;
	public ServerGroupItem recommendServerGroup;
	public UIToggle lastServerGroupBtn;
	public UIToggle defalutServerGroupToggle;
	/// <summary>
	/// Group item pool. Index 0 is the template group itself and clones follow. Each active item is
	/// named with its group id, which SortItem reads.
	/// </summary>
	private List<ServerGroupItem> _serverGroupItemList;

	public UIGrid serverListGrid;
	public UIScrollView serverListScrollView;
	public ServerInfoItem templateServerInfoItem;
	public Transform curSelectHighLight;
	/// <summary>
	/// Server item pool. The template is hidden and kept out of it, so every entry is a clone.
	/// </summary>
	private List<ServerInfoItem> _serverInfoItemList;
	public GameObject serverListPanel;

	public UIGrid lastServerPlayerGrid;
	public UIScrollView serverPlayerListScrollView;
	public ServerPlayerItem templateServerPlayerItem;
	public Transform curSelecPlayertHighLight;
	/// <summary>
	/// Last-played row pool. Like the server pool, it holds only clones of a hidden template.
	/// </summary>
	private List<ServerPlayerItem> _serverPlayerItemList;
	public GameObject lastServerPlayerPanel;

	public string normalServerStateIco;
	public string busyServerStateIco;
	public string veryBusyServerStateIco;
	public string stopServerStateIco;

	public LoginMainPanel loginPanelManager;

	/// <summary>
	/// Set at the end of Awake; OnServerListChanged ignores events until then.
	/// </summary>
	private bool _initialized;
	/// <summary>
	/// Stays false until InitServer first runs. OnStartOpen uses it to build groups only on the
	/// first open.
	/// </summary>
	private bool _isServerGroupInitialized;
	private Transform _serverItemListRoot;
	private Transform _serverItemTemplate;
	private OpenClosePanel _selfOpenClosePanel;
	/// <summary>
	/// Server id that is highlighted and that OnChangeServer selects. InitServer sets it from the
	/// current server, and OnSelectServer replaces it when the id resolves to a server.
	/// </summary>
	private int _curSelectServerId;

	private void Awake()
	{
		_selfOpenClosePanel = GetComponent<OpenClosePanel>();
		_selfOpenClosePanel.OnOpenStartEvent += OnStartOpen;

		LoginManager loginManager = Singleton<LoginManager>.Instance;
		loginManager.OnServerListChangeEvent += OnServerListChanged;

		EventDelegate.Add(returnButton.onClick, OnChangeServer);
		EventDelegate.Add(changeServerButton.onClick, OnChangeServer);
		EventDelegate.Add(lastServerGroupBtn.onChange, OnLastServer);

		_serverGroupItemList = new List<ServerGroupItem>();
		_serverGroupItemList.Add(templateServerGroup);

		_serverInfoItemList = new List<ServerInfoItem>();
		templateServerInfoItem.gameObject.SetActive(false);

		_serverPlayerItemList = new List<ServerPlayerItem>();
		templateServerPlayerItem.gameObject.SetActive(false);

		// Groups are ordered by SortItem, which parses each item's name as its group id.
		serverGroupGrid.sorting = UIGrid.Sorting.Custom;
		serverGroupGrid.onCustomSort = SortItem;

		_initialized = true;
	}

	private void OnDestroy()
	{
		LoginManager loginManager = Singleton<LoginManager>.Instance;
		if(null != loginManager)
		{
			loginManager.OnServerListChangeEvent -= OnServerListChanged;
		}

		if(null != _selfOpenClosePanel)
		{
			_selfOpenClosePanel.OnOpenStartEvent -= OnStartOpen;
		}
	}

	private void OnStartOpen(object param)
	{
		if(_isServerGroupInitialized == false)
		{
			// First open builds the groups now; later refreshes come from the list-change event.
			OnServerListChanged();
		}
	}

	private void OnServerListChanged()
	{
		if(_initialized == false)
			return;

		// List changes while the panel is closed are dropped. On reopening, the groups are rebuilt
		// only if they were never built, because OnStartOpen checks _isServerGroupInitialized.
		if(_selfOpenClosePanel.IsOpened == false)
			return;

		InitServer();
	}

	private void InitServer()
	{
		LoginManager loginManager = Singleton<LoginManager>.Instance;

		// When only the special group is shown, the recommended group is hidden.
		if(loginManager.IsOnlyShowSpecialGroup)
		{
			this.recommendServerGroup.gameObject.SetActive(false);
		}
		else
		{
			this.recommendServerGroup.gameObject.SetActive(true);
			this.recommendServerGroup.UpdateServerGroupInfo(loginManager.GetSpecficServerGroup(ServerGroupType.Recommend));
		}

		_curSelectServerId = loginManager.CurServer.id;

		List<ServerGroupInfo> serverGroupInfoList = loginManager.GetNormalServerList();
		// Grows the pool to the group count. For example, 1 pooled item and 4 groups clones 3;
		// surplus items are hidden in the next loop.
		if(_serverGroupItemList.Count < serverGroupInfoList.Count)
		{
			int addCount = serverGroupInfoList.Count - _serverGroupItemList.Count;
			Transform trans = templateServerGroup.transform;
			Transform parent = serverGroupGrid.transform;
			for(int i = 0; i < addCount; i++)
			{
				ServerGroupItem optionUI = GameObject.Instantiate(templateServerGroup, trans.position, trans.rotation) as ServerGroupItem;
				Transform localT = optionUI.transform;
				localT.parent = parent;
				localT.localScale = Vector3.one;
				localT.localRotation = trans.localRotation;
				_serverGroupItemList.Add(optionUI);
			}
		}

		for(int i = 0; i < _serverGroupItemList.Count; ++i)
		{
			ServerGroupItem optionUI = _serverGroupItemList[i];
			if(i < serverGroupInfoList.Count)
			{
				optionUI.gameObject.SetActive(true);
				optionUI.UpdateServerGroupInfo(serverGroupInfoList[i]);
				optionUI.name = serverGroupInfoList[i].id.ToString();
			}
			else
			{
				optionUI.gameObject.SetActive(false);
			}
		}
		serverGroupGrid.repositionNow = true;

		// Accounts with no last-played servers open on the recommended group, or on the first
		// normal group when only the special group is shown. Other accounts open on the
		// last-server toggle, whose change event fills the last-played list through OnLastServer.
		if(loginManager.LastAccountInfo.lastServerList.Count == 0)
		{
			defalutServerGroupToggle = loginManager.IsOnlyShowSpecialGroup ? _serverGroupItemList[0].GetComponent<UIToggle>() : recommendServerGroup.GetComponent<UIToggle>();
			defalutServerGroupToggle.value = true;
		}
		else
		{
			defalutServerGroupToggle = this.lastServerGroupBtn;
			defalutServerGroupToggle.value = true;
		}

		_isServerGroupInitialized = true;
	}

	public void ClosePanel()
	{
		OnChangeServer();
	}

	private void OnChangeServer()
	{
		LoginManager loginManager = Singleton<LoginManager>.Instance;
		// Commits the tracked server, forces a connection and swaps back to the login panel. Both
		// buttons, ClosePanel and a server click all end here.
		loginManager.SelectServerById(_curSelectServerId);
		loginManager.ForceConnect();
		_selfOpenClosePanel.Close(false);
		loginPanelManager.OpenLoginPanel();
	}

	private void OnLastServer()
	{
		if(_selfOpenClosePanel.IsOpened == false)
			return;

		// The toggle's change event also fires when it turns off, and then the server list is
		// shown instead.
		if(UIToggle.current.value == false)
		{
			this.serverListPanel.SetActive(true);
			this.lastServerPlayerPanel.SetActive(false);
			return;
		}

		this.serverListPanel.SetActive(false);
		this.lastServerPlayerPanel.SetActive(true);

		LoginManager loginManager = Singleton<LoginManager>.Instance;
		List<ServerPlayerShortInfo> infoList = loginManager.LastAccountInfo.lastServerList;
		// Same grow-then-hide pooling as the groups, sized to the account's last-played servers.
		if(_serverPlayerItemList.Count < infoList.Count)
		{
			int addCount = infoList.Count - _serverPlayerItemList.Count;
			Transform trans = templateServerPlayerItem.transform;
			Transform parent = lastServerPlayerGrid.transform;
			for(int i = 0; i < addCount; i++)
			{
				ServerPlayerItem serverPlayerItem = GameObject.Instantiate(templateServerPlayerItem, trans.position, trans.rotation) as ServerPlayerItem;
				Transform localT = serverPlayerItem.transform;
				localT.parent = parent;
				localT.localScale = Vector3.one;
				localT.localRotation = trans.localRotation;
				_serverPlayerItemList.Add(serverPlayerItem);
			}
		}

		for(int i = 0; i < _serverPlayerItemList.Count; ++i)
		{
			ServerPlayerItem serverPlayerItem = _serverPlayerItemList[i];
			if(i < infoList.Count)
			{
				serverPlayerItem.gameObject.SetActive(true);
				ServerPlayerShortInfo serverPlayerInfo = infoList[i];
				serverPlayerItem.UpdateServerInfo(serverPlayerInfo);
			}
			else
			{
				serverPlayerItem.gameObject.SetActive(false);
			}
		}

		// Reapplies the highlight to the rebuilt list now that it is the active one.
		OnSelectServer(_curSelectServerId);
		this.lastServerPlayerGrid.Reposition();
		this.serverPlayerListScrollView.ResetPosition();
	}

	/// <summary>
	/// Shows the servers of groupId in the server list using the pooled items, then rehighlights
	/// the tracked server.
	/// </summary>
	public void OnSelectServerGroup(int groupId)
	{
		if(_selfOpenClosePanel.IsOpened == false)
			return;

		this.serverListPanel.SetActive(true);
		this.lastServerPlayerPanel.SetActive(false);

		LoginManager loginManager = Singleton<LoginManager>.Instance;

		ServerGroupInfo serverGroupInfo = loginManager.GetServerGroup(groupId);
		List<ServerInfo> infoList = serverGroupInfo.serverList;
		if(_serverInfoItemList.Count < infoList.Count)
		{
			int addCount = infoList.Count - _serverInfoItemList.Count;
			Transform trans = templateServerInfoItem.transform;
			Transform parent = serverListGrid.transform;
			for(int i = 0; i < addCount; i++)
			{
				ServerInfoItem optionUI = GameObject.Instantiate(templateServerInfoItem, trans.position, trans.rotation) as ServerInfoItem;
				Transform localT = optionUI.transform;
				localT.parent = parent;
				localT.localScale = Vector3.one;
				localT.localRotation = trans.localRotation;
				_serverInfoItemList.Add(optionUI);
			}
		}

		for(int i = 0; i < _serverInfoItemList.Count; ++i)
		{
			ServerInfoItem optionUI = _serverInfoItemList[i];
			if(i < infoList.Count)
			{
				optionUI.gameObject.SetActive(true);
				ServerInfo info = infoList[i];
				optionUI.UpdateServerInfo(info);
			}
			else
			{
				optionUI.gameObject.SetActive(false);
			}
		}

		OnSelectServer(_curSelectServerId);
		this.serverListGrid.Reposition();
		this.serverListScrollView.ResetPosition();
	}

	private void OnSelectServer(int serverId)
	{
		LoginManager loginManager = Singleton<LoginManager>.Instance;

		ServerInfo serverInfo = loginManager.GetServerInfo(serverId);
		// An unknown id leaves the selection and highlight unchanged.
		if(serverInfo == null)
		{
			return;
		}

		_curSelectServerId = serverInfo.id;

		bool ishMoveHightLight = false;

		// Only the visible list is searched. A stopped server is never highlighted or marked
		// selected, and if no item matches, the highlight is hidden.
		if(this.serverListPanel.activeSelf)
		{
			for(int i = 0;i < _serverInfoItemList.Count;i++)
			{
				ServerInfoItem serverInfoItem = _serverInfoItemList[i];
				if(serverId == serverInfoItem.ServerId && serverInfoItem.State != ServerState.Stop)
				{
					ishMoveHightLight = true;

					curSelectHighLight.gameObject.SetActive(true);
					// The single highlight object is moved onto the matching item and reset to its
					// local origin so it sits over that item.
					curSelectHighLight.parent = serverInfoItem.transform;
					curSelectHighLight.localPosition = Vector3.zero;
					curSelectHighLight.localRotation = Quaternion.identity;
					curSelectHighLight.localScale = Vector3.one;
					serverInfoItem.SetSelectedState(true);
				}
				else
				{
					serverInfoItem.SetSelectedState(false);
				}
			}
			if(ishMoveHightLight == false)
			{
				this.curSelectHighLight.gameObject.SetActive(false);
			}
		}
		else
		{
			for(int i = 0;i < _serverPlayerItemList.Count;i++)
			{
				ServerPlayerItem serverPlayerItem = _serverPlayerItemList[i];
				// Each last-played row holds its own ServerInfoItem, which carries the id and
				// state checked here.
				ServerInfoItem serverInfoItem = serverPlayerItem.serverInfo;
				if(serverId == serverInfoItem.ServerId && serverInfoItem.State != ServerState.Stop)
				{
					ishMoveHightLight = true;

					curSelecPlayertHighLight.gameObject.SetActive(true);
					curSelecPlayertHighLight.parent = serverPlayerItem.transform;
					curSelecPlayertHighLight.localPosition = Vector3.zero;
					curSelecPlayertHighLight.localRotation = Quaternion.identity;
					curSelecPlayertHighLight.localScale = Vector3.one;
					serverInfoItem.SetSelectedState(true);
				}
				else
				{
					serverInfoItem.SetSelectedState(false);
				}
			}
			if(ishMoveHightLight == false)
			{
				this.curSelecPlayertHighLight.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// A click selects the server and leaves the screen at once. An id the manager can't resolve
	/// falls back to the previously tracked server.
	/// </summary>
	public void OnClickSelectServer(int serverId)
	{
		OnSelectServer(serverId);
		OnChangeServer();
	}

	/// <summary>
	/// Sorts descending by the group id parsed from each item's name, so names 3, 10, 7 order as
	/// 10, 7, 3. Convert.ToInt32 throws on a name that is not an integer.
	/// </summary>
	private static int SortItem(Transform a, Transform b)
	{
		int aD = Convert.ToInt32(a.name);
		int bD = Convert.ToInt32(b.name);

		return bD.CompareTo(aD);
	}
}
