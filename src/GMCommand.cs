/*
 * Unity component requiring a UIInput beside it; holds two cache path constants and a popup
 * reference, and forwards reconnect requests to the LoginManager singleton.
 */
using UnityEngine;

[RequireComponent(typeof(UIInput))]
public class GMCommand : MonoBehaviour
{
	public const string CLIENT_PLAYER_ATTRIBUTE_CACHE = "Cache/ClientPlayerAttribute";

	public const string SERVER_PLAYER_ATTRIBUTE_CACHE = "Cache/ServerPlayerAttribute";

	public UIPopupList attributePopup;

	public void ReconnectServer()
	{
		Singleton<LoginManager>.Instance.Reconnect();
	}
}
