/*
 * Shows one emoji button. Init looks up the emoji's atlas and sprite by id, and a click raises
 * SelectEvent with that id.
 */
using UnityEngine;

public class ChatEmojiItem : MonoBehaviour
{
	public UISprite emojiIcon;

	UIButton _btnEmoji;

	public event Callback<int> SelectEvent;

	private int _id;

	private void Awake()
	{
		if (null == emojiIcon && Global.DEBUG)
		{
			Debug.LogError("ChatEmojiItem component not bind!");
		}

		_btnEmoji = emojiIcon.GetComponent<UIButton>();
		EventDelegate.Add(_btnEmoji.onClick, Select);
	}

	public void Init(int id)
	{
		ResourceConfig resourceConfig = null;
		ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Emoji, id, out resourceConfig);
		// An unknown id leaves the previous id and sprite in place, so a click still reports the
		// earlier id.
		if (null == resource)
		{
			return;
		}

		_id = id;
		emojiIcon.atlas = resourceConfig.IconAtlas;
		_btnEmoji.normalSprite = resource.iconSprite;
	}

	void Select()
	{
		if (null != SelectEvent)
		{
			SelectEvent(_id);
		}
	}
}
