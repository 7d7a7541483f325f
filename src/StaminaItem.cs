/*
 * Shows one stamina slot, set by _staminaId in the inspector, in one of four states read from the
 * stamina manager: still cooking, ready to receive, expired and replenishable for a cost, or
 * already eaten. RefreshUI sets the receive-time text from the slot's config and switches the
 * buttons and marker objects to match the state. Both buttons send the same receive request
 * through the manager and turn its returned result into a tip.
 */
using UnityEngine;

public class StaminaItem : MonoBehaviour
{    
    public int _staminaId;
    public UIButton _receiveBtn;
    public UIButton _replenishmentBtn;
    public UILabel _replenishmentCostLbl;
    public GameObject _expiredGo;
    public GameObject _cookingGo;
    public GameObject _cookedGo;
    public GameObject _eatedGo;
    public UILabel _receiveTimeLbl;

    void Awake()
    {
        // An id of 0 counts as unbound, the same as a missing reference.
        if (_staminaId == 0 || _receiveBtn == null || _replenishmentBtn == null ||
            _replenishmentCostLbl == null || _expiredGo == null || _cookingGo == null ||
            _cookedGo == null || _eatedGo == null || _receiveTimeLbl == null)
        { 
            if (Global.DEBUG)
            {
                Debug.LogWarning("StaminaItem error bind");
                return;
            }
        }
        BindEvent();
    }

    public void RefreshUI()
    {
        // Inactive items skip the refresh and keep their old display until refreshed again.
        if (!gameObject.activeInHierarchy)
            return;
        StaminaInfo staminaInfo = Singleton<GameManager>.Instance.StaminaManager.GetById(_staminaId);
        StaminaConfig config = Singleton<ConfigManager>.Instance.StaminaConfig.FindConfigById(_staminaId);
        // The language format gets the config's time id and value as its two arguments.
        _receiveTimeLbl.text = string.Format(LanUtil.GetLanStr(160021), config.Time.id, config.Time.value);
        // The stored state is cast to StaminaState; a value matching no case leaves every object
        // as it was.
        switch ((StaminaState)staminaInfo.State)
        { 
            case StaminaState.CantReceive:
                _receiveBtn.gameObject.SetActive(false);
                _replenishmentBtn.gameObject.SetActive(false);
                _expiredGo.SetActive(false);
                _cookingGo.SetActive(true);
                _cookedGo.SetActive(false);
                _eatedGo.SetActive(false);
                break;
            case StaminaState.CanReceive:
                _receiveBtn.gameObject.SetActive(true);
                _replenishmentBtn.gameObject.SetActive(false);
                _expiredGo.SetActive(false);
                _cookingGo.SetActive(false);
                _cookedGo.SetActive(true);
                _eatedGo.SetActive(false);
                break;
            case StaminaState.Overdue:
                _receiveBtn.gameObject.SetActive(false);
                _replenishmentBtn.gameObject.SetActive(true);
                _expiredGo.SetActive(true);
                _cookingGo.SetActive(false);
                _cookedGo.SetActive(false);
                _eatedGo.SetActive(false);

                // The replenish cost comes from the stamina setting with id 1, not from this
                // slot's own config.
                StaminaSetting setting = Singleton<ConfigManager>.Instance.StaminaSetting.GetConfigById(1);
                _replenishmentCostLbl.text = setting.DigestCost.ToString();
                break;
            case StaminaState.Received:
                _receiveBtn.gameObject.SetActive(false);
                _receiveBtn.gameObject.SetActive(false);
                _replenishmentBtn.gameObject.SetActive(false);
                _expiredGo.SetActive(false);
                _cookingGo.SetActive(false);
                _cookedGo.SetActive(false);
                _eatedGo.SetActive(true);
                break;
        }
    }

    void ReceiveStamina()
    {
        // Results other than the four listed show no tip.
        switch (Singleton<GameManager>.Instance.StaminaManager.ReqReceiveStaminaMessage(_staminaId))
        {
            case ReceiveStanimaReslut.Received:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159984));
                break;
            case ReceiveStanimaReslut.CantReceive:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159985));
                break;
            case ReceiveStanimaReslut.NotEnoughCost:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159986));
                break;
            case ReceiveStanimaReslut.NotFindInfo:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159983));
                break;
        }
    }

    private void BindEvent()
    {
        // The replenish button reuses the receive handler, so both send ReqReceiveStaminaMessage
        // with the same id.
        EventDelegate.Add(_receiveBtn.onClick, ReceiveStamina);
        EventDelegate.Add(_replenishmentBtn.onClick, ReceiveStamina);
    }
}
