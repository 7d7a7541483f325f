public enum DownLoadState
{
    /// <summary>
    /// STATE_IDLE is 1, so 0 names no state; later members count up by one.
    /// </summary>
    STATE_IDLE = 1, //闲置状态
    STATE_FETCHING_URL, //寻址状态
    STATE_CONNECTING,   //连接状态
    STATE_DOWNLOADING,  //下载状态
    STATE_COMPLETED,    //完成状态
    /// <summary>
    /// Paused states take the block 6 to 14.
    /// </summary>
    STATE_PAUSED_NETWORK_UNAVAILABLE,   //暂停状态-网络不可用
    STATE_PAUSED_BY_REQUEST,    //暂停状态-请求中
    STATE_PAUSED_WIFI_DISABLED_NEED_CELLULAR_PERMISSION,    //暂停状态-wifi断开并且不允许蜂窝状态
    STATE_PAUSED_NEED_CELLULAR_PERMISSION,  //暂停状态-不允许蜂窝状态
    STATE_PAUSED_WIFI_DISABLED, //暂停状态-WIFI断开
    STATE_PAUSED_NEED_WIFI, //暂停状态-需要WIFI
    STATE_PAUSED_ROAMING,   //暂停状态-漫游
    STATE_PAUSED_NETWORK_SETUP_FAILURE, //暂停状态-网络连接失败
    STATE_PAUSED_SDCARD_UNAVAILABLE,    //暂停状态-SD卡不可用
    STATE_FAILED_UNLICENSED,    //失败状态-认证失败
    STATE_FAILED_FETCHING_URL,  //失败状态-寻址失败
    STATE_FAILED_SDCARD_FULL,   //失败状态-SD卡内存不足
    STATE_FAILED_CANCELED,  //失败状态-取消
    /// <summary>
    /// STATE_FAILED is 19, the last value; the failed states are 15 to 19.
    /// </summary>
    STATE_FAILED    //失败状态
}
