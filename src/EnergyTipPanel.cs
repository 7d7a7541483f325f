/*
 * Energy tooltip. Each time the panel starts opening, it fills in the time, purchase count and
 * recovery timings, then stacks the visible labels and sizes the background to fit them. The
 * recovery labels are hidden once energy is full, and Reposition centres whatever labels remain
 * active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// 体力提示信息面板
/// </summary>
public class EnergyTipPanel : MonoBehaviour
{
    public UILabel labServerTime;       //服务器时间
    public UILabel labBuyCount;         //已购买次数
    public UILabel labNextRecoverTime;  //下一个体力恢复剩余时间
    public UILabel labAllRecoverTime;   //体力完全恢复时间
    public UILabel labRecoverInterval;  //恢复体力间隔
    public UISprite background;

    private OpenClosePanel _openClosePanel;
    private List<UILabel> _showLabs = new List<UILabel>();

    #region CallBack
    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
    }
    private void OnPanelStartOpen(object param)
    {
        UpdatePanel();
    }
    private void UpdatePanel()
    {
        GameManager gameMgr = GameManager.Instance;
        ConfigManager configMgr = ConfigManager.Instance;
        // The time comes from the device's DateTime.UtcNow, turned into Unix milliseconds and
        // passed through TimeConverter.
        DateTime serverTime = TimeConverter.ConvertUnixTimeToDateTime((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds);
        labServerTime.text = string.Format(LanUtil.GetLanStr(2308), string.Format("{0:HH:mm:ss}", serverTime));

        ExchangeInfo exchange = gameMgr.Exchange.ExchangeInfo;
        labBuyCount.text = string.Format(LanUtil.GetLanStr(2309), exchange.HealthTimes, exchange.HealthTotalTimes);

        MainPlayer mainPlayer = gameMgr.MainPlayer;
        PlayerLevelConfig levelConfig = configMgr.LevelConfig.GetConfigById(mainPlayer.PlayerInfo.PlayerLevel);
        int maxEnergy = levelConfig.MaxEnergy;
        int curEnergy = mainPlayer.PlayerInfo.Health;
        // Missing energy is the level's MaxEnergy minus current Health.
        int leftEnergy = maxEnergy - curEnergy;

        // Zero or less, meaning full or over cap, takes the full-energy branch.
        if (leftEnergy > 0)
        {
            GlobalSetting globalSetting = configMgr.GlobalSetting.GetConfigById(1);
            float energyLeftTime = mainPlayer.NextRecoverHealthLeftTime;
            //下一个体力恢复剩余时间
            labNextRecoverTime.text = string.Format(LanUtil.GetLanStr(2310), Mathf.CeilToInt(energyLeftTime / 60f));

            //恢复完整体力需要的时间
            float leftTotalTime = (leftEnergy - 1) * globalSetting.EnergyAutoRecover + energyLeftTime;
            // The full-recovery time is the current countdown plus one full interval for each
            // further missing point, divided by 60 and rounded up. With 5 points missing, an
            // interval of 360 and a countdown of 100, that is 4×360+100=1540, shown as 26.
            labAllRecoverTime.text = string.Format(LanUtil.GetLanStr(2311), Mathf.CeilToInt(leftTotalTime / 60f));
            labAllRecoverTime.gameObject.SetActive(true);

            //自动恢复时间间隔
            labRecoverInterval.text = string.Format(LanUtil.GetLanStr(2312), (globalSetting.EnergyAutoRecover / 60));
            labRecoverInterval.gameObject.SetActive(true);
        }
        else
        {
            // When energy is full, the next-recovery label shows a fixed text instead of a time.
            labNextRecoverTime.text = LanUtil.GetLanStr(2313);
            
            //体力满，隐藏恢复时间
            labAllRecoverTime.gameObject.SetActive(false);
            labRecoverInterval.gameObject.SetActive(false);
        }

        Reposition();
    }
    /// <summary>
    /// 矫正提示面板的显示位置
    /// </summary>
    private void Reposition()
    {
        // Only labels that are active at this point are stacked, so hidden recovery labels leave
        // no gap.
        _showLabs.Clear();
        if (labServerTime.gameObject.activeSelf)
        {
            _showLabs.Add(labServerTime);
        }
        if(labBuyCount.gameObject.activeSelf)
        {
            _showLabs.Add(labBuyCount);
        }
        if(labNextRecoverTime.gameObject.activeSelf)
        {
            _showLabs.Add(labNextRecoverTime);
        }
        if (labAllRecoverTime.gameObject.activeSelf)
        {
            _showLabs.Add(labAllRecoverTime);
        }
        if (labRecoverInterval.gameObject.activeSelf)
        {
            _showLabs.Add(labRecoverInterval);
        }

        int height = 25;
        int count = _showLabs.Count;
        // The labels are centred on y=0 at 25 units apart. With 5 labels the y values are 50, 25,
        // 0, -25 and -50; with 3 they are 25, 0 and -25.
        float basePosY = (count - 1) * 0.5f * height;
        for(int i = 0;i < count; i++)
        {
            UILabel lab = _showLabs[i];
            Vector3 pos = lab.transform.localPosition;
            pos.y = basePosY - i * height;
            lab.transform.localPosition = pos;
        }
        // The background is one row taller than the label count: 150 for 5 labels, 100 for 3.
        background.height = (_showLabs.Count + 1) * height;
    }
    #endregion
}
