public enum DiscoveryStatus
{
    /// <summary>
    /// None is 0, so a discovery that has not started reads as None.
    /// </summary>
    None,   //无
    Starting,   //探索中
    Finish,  //完成
    DS_NotStart = None,
    EnableDiscovery = None,
}
