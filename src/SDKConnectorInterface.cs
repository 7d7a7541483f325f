/*
 * Contract each platform SDK connector fills: session calls, payment, user center and chat, plus
 * channel, platform and nickname queries.
 */
using UnityEngine;

public interface SDKConnectorInterface
{
    void Init();
    void Login(string customparams);
    void Logout(string reason);
    void Exit();
    /// <summary>
    /// 获得渠道标识 用于服务器选择区分
    /// </summary>
    string GetChannelLabel();
    void Pay(RechargeBaseInfo rechargeBaseInfo);

    void ShowUserCenter();

    bool CanPurchase();

    int GetPlatform();

    string GetNickName();

    void UpdatePayType();

    void OpenIMChat();
}
