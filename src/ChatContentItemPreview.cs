/*
 * Fills one preview chat row. The whole line, player link included, goes into a single label
 * through a localized format string chosen by message type. The background colour follows the
 * speaker type.
 */
using UnityEngine;

public class ChatContentItemPreview : MonoBehaviour
{
	public UILimitWidthLabel textLab;
	public UISprite backSpr;

	private void Awake()
	{
		if (null == textLab || null == backSpr)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("ChatContentItemPreview bind error");
			}
			return;
		}
	}

	public void ShowMsg(ChatMsg chatMsg, bool isPlayTween = true)
	{
		string chatContent = string.Empty;
		switch (chatMsg.MsgType)
		{
			case ChatMsgType.Announcement:
				chatContent = chatMsg.Content;
				break;
			case ChatMsgType.World:
				chatContent = string.Format(LanUtil.GetLanStr(200039), chatMsg.PlayerLink, chatMsg.Content);
				break;
			case ChatMsgType.Gang:
				chatContent = string.Format(LanUtil.GetLanStr(200040), chatMsg.PlayerLink, chatMsg.Content);
				break;
			case ChatMsgType.Whisper:
				// Whispers use one format string for both directions. Whether another player spoke
				// decides whether the player link or the second localized string fills the first
				// slot.
				if (chatMsg.SpeakerType == SpeakerType.OtherPlayer)
				{
					chatContent = string.Format(LanUtil.GetLanStr(200041), chatMsg.PlayerLink, LanUtil.GetLanStr(200042), chatMsg.Content);
				}
				else
				{
					chatContent = string.Format(LanUtil.GetLanStr(200041), LanUtil.GetLanStr(200042), chatMsg.PlayerLink, chatMsg.Content);
				}
				break;
		} 

		// Other player maps to the other colour and announcement prefix to the system colour;
		// every remaining speaker type gets the self colour.
		int colorId = 0;
		if (SpeakerType.OtherPlayer == chatMsg.SpeakerType)
		{
			colorId = ColorConfig.OTHER_CHAT_BACK_COLOR;
		}
		else if (SpeakerType.AnnouncementPrefix == chatMsg.SpeakerType)
		{
			colorId = ColorConfig.SYSTEM_CHAT_BACK_COLOR;
		}
		else
		{
			colorId = ColorConfig.SELF_CHAT_BACK_COLOR;
		}

		backSpr.color = SceneSingleton<ColorConfig>.Instance.GetColor(colorId);
		textLab.Text = chatContent;
		gameObject.SetActive(true);
	}
}
