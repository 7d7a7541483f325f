/*
 * Singleton component whose only member is a public recharge callback URL string.
 */
using UnityEngine;

public class AppleStoreManager : Singleton<AppleStoreManager> 
{
    public string rechargeCallbackUrl;
}
