/*
 * Shows a chat list in a scroll view, using a fixed pool of reused row items. UpdateChatList
 * redraws every message at once, while NewChatMsg only queues one. A repeating unscaled timer
 * started in Awake shows queued messages one per tick, once delayShow seconds have passed since
 * the last refresh. A full pool moves its oldest row to the end for reuse, and the table's custom
 * sort follows pool order.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatContentPanel : MonoBehaviour
{
	private const float UPDATE_SCROLL_BAR_INTERVAL = 0.02f;
	/// <summary>
	/// These set the delay, repeat count and interval of the timer that refreshes the scroll bars
	/// after each new row.
	/// </summary>
	private const int UPDATE_SCROLL_BAR_ITERATIONS = 15;
	public UIScrollView scrollView;
	public UITable table;
	public ChatContentItem templateContentItem;
	public float delayShow = 0.0f;

	List<ChatMsg> _cacheMsgList = new List<ChatMsg>();
	/// <summary>
	/// The pool is kept in display order; SortItem reads this order, so index 0 is placed first.
	/// </summary>
	List<ChatContentItem> _contentItemList = null;
	/// <summary>
	/// Counts pool items now showing a message. Once it equals the pool size, each new message
	/// recycles item 0.
	/// </summary>
	int _openItemCount = 0;
	TimerEvent _updateScrollBarTimer = null;
	bool _shouldResetScrollBarValue = false;
	TimerEvent _delayShowMsgTimer = null;
	float _lastRefreshTime = 0.0f;

	public float maxHeightOffset = 50.0f;

	private void Awake()
	{
		if (null == scrollView || null == table || null == templateContentItem)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("ChatContentPanel bind error");
			}
			return;
		}
		table.sorting = UITable.Sorting.Custom;
		table.onCustomSort = SortItem;

		InitCacheItem();

		// schedule
		_delayShowMsgTimer = Singleton<TimerEventMgr>.Instance.Add(0.0f, ShowCacheNewMsg, 0, 0.01f, TimeType.Unscaled);
	}

	private void OnDestroy()
	{
		if (null != _delayShowMsgTimer)
		{
			_delayShowMsgTimer.Cancel();
			_delayShowMsgTimer = null;
		}

		if (null != _updateScrollBarTimer)
		{
			_updateScrollBarTimer.Cancel();
			_updateScrollBarTimer = null;
		}
	}

	/* Cache Item */
	void InitCacheItem()
	{
		_contentItemList = new List<ChatContentItem>();
		_contentItemList.Add(templateContentItem);
		// The template itself is pool item 0, so clones are named from 1 upward.
		templateContentItem.name = "0";

		UpdateChatContentItemList(Singleton<GameManager>.Instance.ChatMgr.MaxMsgCount);
	}

	void UpdateChatContentItemList(int count)
	{
		Transform templateTF = templateContentItem.transform;
		Transform tableParentTF = table.transform;
		// Only grows the pool, never shrinks it. Every item is then hidden, and ShowMsg
		// reactivates each one it fills.
		for (int i = _contentItemList.Count; i < count; ++i)
		{
			ChatContentItem contentItem = Instantiate<ChatContentItem>(templateContentItem, templateTF.position, templateTF.rotation);
			Transform contentItemTF = contentItem.transform;
			contentItemTF.parent = tableParentTF;
			contentItemTF.localScale = Vector3.one;
			contentItemTF.localRotation = templateTF.localRotation;

			contentItem.name = i.ToString();

			_contentItemList.Add(contentItem);
		}

		for (int i = 0; i < _contentItemList.Count; ++i)
		{
			_contentItemList[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// chat message store in msg manager when battle[we only show news]
	/// </summary>
	public void UpdateChatList(List<ChatMsg> chatMsgList)
	{
		// Queued messages are dropped, since the full list replaces them.
		_cacheMsgList.Clear();

		_lastRefreshTime = Time.unscaledTime;

		int chatCount = chatMsgList.Count;
		UpdateChatContentItemList(chatCount);

		_openItemCount = 0;
		for (int i = 0; i < chatCount; ++i)
		{
			ChatContentItem contentItem = _contentItemList[i];
			contentItem.ShowMsg(chatMsgList[i], false);
			_openItemCount++;
		}

		table.repositionNow = true;

		Singleton<TimerEventMgr>.Instance.Add(0.0f, ResetStrollView, 1, TimeType.Unscaled);
	}

	private void ResetStrollView()
	{
		scrollView.ResetPosition();
		scrollView.verticalScrollBar.value = scrollView.shouldMoveVertically ? 1.0f : 0.0f;
	}

	/// <summary>
	/// called when chat manager new msg => cache then wait new timer
	/// </summary>
	public void NewChatMsg(ChatMsg chatMsg)
	{
		_cacheMsgList.Add(chatMsg);
	}

	void ShowCacheNewMsg()
	{
		if (_cacheMsgList.Count > 0 && Time.unscaledTime - _lastRefreshTime >= delayShow)
		{
			ShowNewMsg();
		}
	}

	void ShowNewMsg()
	{
		Vector4 boundsOffset = scrollView.GetBoundsOffset(false);
		// Measured before the row is added. With the default maxHeightOffset of 50, a y offset of
		// -30 resets the view and pins the scroll bar afterwards, while -80 leaves the scroll
		// position alone.
		_shouldResetScrollBarValue = boundsOffset.y > -maxHeightOffset;

		ChatMsg chatMsg = _cacheMsgList[0];
		_cacheMsgList.RemoveAt(0);

		ChatContentItem item = null;
		int itemCount = _contentItemList.Count;
		// Example: with a full pool of 3, the message reuses item 0 and the order becomes 1, 2, 0,
		// so that row is placed last.
		if (_openItemCount < itemCount)
		{
			item = _contentItemList[_openItemCount];
			_openItemCount++;
		}
		else
		{
			item = _contentItemList[0];
			_contentItemList.RemoveAt(0);
			_contentItemList.Add(item);
		}
		
		item.ShowMsg(chatMsg);

		// no matter it had repositon or not, we resposition it
		table.repositionNow = true;
		table.Reposition();


		// A burst of messages restarts the sequence, so only one refresh timer is running at a
		// time.
		CancelScrollTimer();
		_updateScrollBarTimer = Singleton<TimerEventMgr>.Instance.Add(UPDATE_SCROLL_BAR_INTERVAL, UpdateScrollBar,
			OnUpdateScrollBarComplete, UPDATE_SCROLL_BAR_ITERATIONS, UPDATE_SCROLL_BAR_INTERVAL, TimeType.Unscaled);
		_lastRefreshTime = Time.unscaledTime;

		if (_shouldResetScrollBarValue)
		{
			ResetStrollView();
		}
	}

	void UpdateScrollBar()
	{
		scrollView.UpdateScrollbars(true);
		if (_shouldResetScrollBarValue)
		{
			scrollView.verticalScrollBar.value = scrollView.shouldMoveVertically ? 1.0f : 0.0f;
		}
	}

	void OnUpdateScrollBarComplete()
	{
		CancelScrollTimer();
	}

	private int SortItem(Transform a, Transform b)
	{
		// Object names stay fixed when a row is recycled, so order comes from the pool index
		// instead.
		int indexA = _contentItemList.IndexOf(a.GetComponent<ChatContentItem>());
		int indexB = _contentItemList.IndexOf(b.GetComponent<ChatContentItem>());
		return indexA.CompareTo(indexB);
	}

	void CancelScrollTimer()
	{
		if (null != _updateScrollBarTimer)
		{
			_updateScrollBarTimer.Cancel();
			_updateScrollBarTimer = null;
		}
	}
}
