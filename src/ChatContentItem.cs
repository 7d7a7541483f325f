/*
 * Fills one chat row from a ChatMsg. The body text goes through a localized format string chosen
 * by message type. A separate name label shows a formatted player link, and the head icon shows
 * the speaker's character. The background colour follows the speaker type. Clicking the row reads
 * a link from the name label's text and hands it to the chat manager.
 */
using UnityEngine;

public class ChatContentItem : MonoBehaviour
{
	public UILimitWidthLabel textLab;
	public UISprite backSpr;
	public CharacterHeadIcon headIcon;
	public UILabel nameLbl;

	private void Awake()
	{
		// Without a text label, no click handler is attached to the row.
		if (null == textLab)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("ChatContentItem bind error");
			}
			return;
		}
		UIEventListener.Get(gameObject).onClick = OnClickLink;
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
				chatContent = string.Format(LanUtil.GetLanStr(200022), chatMsg.Content);
				break;
			case ChatMsgType.Gang:
				chatContent = string.Format(LanUtil.GetLanStr(200022), chatMsg.Content);
				break;
			case ChatMsgType.Whisper:
				chatContent = string.Format(LanUtil.GetLanStr(5640), chatMsg.Content);
				break;
		} 

		textLab.Text = chatContent;

		// A null or empty PlayerLink hides the name label. The Announcement and Whisper types set
		// its text to empty even when a link exists.
		bool isNonePalyer = string.IsNullOrEmpty(chatMsg.PlayerLink);
		if (null != nameLbl)
		{
			nameLbl.gameObject.SetActive(!isNonePalyer);
		}
		if (!isNonePalyer)
		{
			string tmpStr = string.Empty;
			switch (chatMsg.MsgType)
			{
				case ChatMsgType.Announcement:
					break;
				case ChatMsgType.World:
					string tmpFormatStr = LanUtil.GetLanStr(200023);
					tmpStr = string.Format(tmpFormatStr, chatMsg.PlayerLink);
					break;
				case ChatMsgType.Gang:
					string tmp2FormatStr = LanUtil.GetLanStr(200024);
					tmpStr = string.Format(tmp2FormatStr, chatMsg.PlayerLink);
					break;
				case ChatMsgType.Whisper:
					break;
			} 

			if (null != nameLbl)
			{
				nameLbl.text = tmpStr;
			}
		}

		if (null != headIcon)
		{
			if (null == chatMsg.CharInfo)
			{
				headIcon.gameObject.SetActive(false);
			}
			else
			{
				headIcon.gameObject.SetActive(true);
				headIcon.UpdateHead(chatMsg.CharInfo.CharId, chatMsg.CharInfo.Stage, chatMsg.CharInfo.Growth, true);
			}
		}

		// Other players get the other colour and announcement-prefix speakers get the system
		// colour; every other speaker type falls through to the self colour.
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
		if (null != backSpr)
		{
			backSpr.color = SceneSingleton<ColorConfig>.Instance.GetColor(colorId);
		}

		gameObject.SetActive(true);
	}

	public void OnClickLink(GameObject go)
	{
		if (null == nameLbl)
		{
			return;
		}
		Vector2 componentPos = UICamera.lastHit.point;
		// The URL is read at a fixed character index counted back from the end of the name text.
		// If no URL is found there, the click does nothing.
		string url = nameLbl.GetUrlAtCharacterIndex(nameLbl.text.Length - 7);
		if (string.IsNullOrEmpty(url))
		{
			return;
		}

		Singleton<GameManager>.Instance.ChatMgr.GoLink(url);
	}
}
