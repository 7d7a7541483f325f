/*
 * Holds one score band from the server's score table: an inclusive score range, a reward
 * multiplier and the MissionLevelConfig found by ConfigId.
 */
using UnityEngine;

public class EarningsPlusRadio {
    private int configId;
    public int ConfigId {
        get { return configId; }
    }
    private int rangeLeft;
    public int RangeLeft {
        get { return rangeLeft; }
    }
    private int rangeRight;
    public int RangeRight {
        get { return rangeRight; }
    }
    private int radio;
    public int Radio {
        get { return radio; }
    }
    private MissionLevelConfig config;

    public EarningsPlusRadio(int configId, int rangeLeft, int rangeRight, int radio) {
        this.configId = configId;
        this.rangeLeft = rangeLeft;
        this.rangeRight = rangeRight;
        this.radio = radio;
        // The config lookup runs once, here, and Config returns that stored result.
        this.config = Singleton<ConfigManager>.Instance.MissionLevelConfig.FindConfigById(this.configId);
    }

    public MissionLevelConfig Config {
        get {
            return config;
        }
    }
}
