/*
 * Shows the emoji picker and turns a picked emoji into a text token. On each panel open, the grid
 * is refilled from the chat manager's emoji id list, cloning the first child item when more
 * buttons are needed. Each item's click goes to OnSelectEmoji, which raises SelectEmojiEvent with
 * the token.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatEmojiPanel : MonoBehaviour
{
	public UIGrid emojiGrid;
	public UIScrollView scrollView;

	ChatEmojiItem _templeteEmoji;

	OpenClosePanel _openClosePanel;

	List<ChatEmojiItem> _emojiItemList = new List<ChatEmojiItem>();

	public event Callback<string> SelectEmojiEvent;

	private void Awake()
	{
		Init();
	}

	private void OnDestroy()
	{
		if (null != _openClosePanel)
		{
			_openClosePanel.OnOpenStartEvent -= OnOpenStart;
		}
		for (int i = 0; i < _emojiItemList.Count; ++i)
		{
			ChatEmojiItem item = _emojiItemList[i];
			item.SelectEvent -= OnSelectEmoji;
		}
	}

	void Init()
	{
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnOpenStart;

		emojiGrid.GetComponentsInChildren<ChatEmojiItem>(_emojiItemList);
		_templeteEmoji = _emojiItemList[0];
		for (int i = 0; i < _emojiItemList.Count; ++i)
		{
			ChatEmojiItem item = _emojiItemList[i];
			item.SelectEvent += OnSelectEmoji;
		}
	}

	/// <summary>
	/// call from others => id
	/// </summary>
	/// <param name="id"></param>
	private void OnSelectEmoji(int id)
	{
		System.Text.StringBuilder sb = Global.defaultStringBuilder;
		sb.Clear();
		// Id 12 becomes the token "#12$". The shared builder from Global is cleared first so that
		// earlier text does not leak into the token.
		string ret = sb.Append("#").Append(id).Append("$").ToString();
		
		if (null != SelectEmojiEvent)
		{
			SelectEmojiEvent(ret);
		}
	}

	void OnOpenStart(object param)
	{
		UpdateEmoji();
	}

	/// <summary>
	/// emoji init => every time open wechat view
	/// </summary>
	void UpdateEmoji()
	{
		List<int> emojiIDList = Singleton<GameManager>.Instance.ChatMgr.EmojiList;

		ChatEmojiItem emojiItem = null;
		for (int i = 0; i < emojiIDList.Count; ++i)
		{
			// Items beyond the length of the id list are not hidden or reset.
			if (i < _emojiItemList.Count)
			{
				emojiItem = _emojiItemList[i];
			}
			else
			{
				emojiItem = Instantiate(_templeteEmoji);
				emojiItem.transform.parent = emojiGrid.transform;
				emojiItem.transform.localScale = _templeteEmoji.transform.localScale;
				// Clones subscribe here, and OnDestroy unsubscribes every item in the list, clones
				// included.
				emojiItem.SelectEvent += OnSelectEmoji;
				_emojiItemList.Add(emojiItem);
			}

			emojiItem.Init(emojiIDList[i]);
		}

		emojiGrid.Reposition();
		scrollView.ResetPosition();
	}
}
