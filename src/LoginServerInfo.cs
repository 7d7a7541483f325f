/*
 * Holds plain data classes for game servers, server groups and the servers an account last played
 * on. Only AccountServerInfo has behaviour. Its constructor starts lastServerList as an empty
 * list. UpdateLastPlayerInfo scans that list, removing entries whose serverId matches, then
 * inserts a new summary at index 0, so the newest entry comes first.
 */
using System.Collections.Generic;


/// <summary>
/// 服务器信息结构类
/// </summary>
public class ServerInfo
{
    public int id;
    public string name;
    public int no;
    public string ip;
    public int port;
    /// <summary>
    /// 状态（1正常 2繁忙 3拥堵）
    /// </summary>
    public byte state;
    /// <summary>
    /// 新服务器标记：0默认；1推荐；2新服；
    /// </summary>
    public byte newTag;
}
/// <summary>
///  服务器组结构类
/// </summary>
public class ServerGroupInfo
{
    public int id;
    public string name;
    /// <summary>
    /// 分组类型（0：充钱服务器；1：免费服务器）
    /// </summary>
    public int type;
    public List<ServerInfo> serverList;
}

/// <summary>
/// 账号服务器信息结构类
/// </summary>
public class AccountServerInfo
{
    public string userId;
    public string channel;
    public string password;
    public List<ServerPlayerShortInfo> lastServerList;

    public AccountServerInfo()
    {
        this.lastServerList = new List<ServerPlayerShortInfo>();
    }

    /// <summary>
    /// 更新最后一个玩家的信息
    /// </summary>
    /// <param name="serverId"></param>
    /// <param name="playerId"></param>
    /// <param name="playerName"></param>
    /// <param name="playerLevel"></param>
    public void UpdateLastPlayerInfo(int serverId, long playerId, string playerName, int playerLevel, int fightCharacterId, int fightCharacterStage, int fightCharacterGrowthLevel)
    {
        for (int i = 0; i < this.lastServerList.Count; i++)
        {
            // A match is removed by index during the forward scan, and the loop then moves on to
            // index i+1.
            if (serverId == this.lastServerList[i].serverId)
            {
                this.lastServerList.RemoveAt(i);
            }
        }

        ServerPlayerShortInfo serverPlayerShortInfo = new ServerPlayerShortInfo();
        serverPlayerShortInfo.serverId = serverId;
        serverPlayerShortInfo.roleName = playerName;
        serverPlayerShortInfo.roleLevel = playerLevel;
        // The long id is stored as its decimal string, for example 1001 becomes "1001".
        serverPlayerShortInfo.roleId = playerId.ToString();
        serverPlayerShortInfo.fightCharacterId = fightCharacterId;
        serverPlayerShortInfo.fightCharacterStage = fightCharacterStage;
        serverPlayerShortInfo.fightCharacterGrowthLevel = fightCharacterGrowthLevel;
        // Inserting at index 0 rather than appending keeps the most recently updated server at the
        // front.
        this.lastServerList.Insert(0, serverPlayerShortInfo);
    }
}

/// <summary>
/// Holds the per-server summary of an account's character, filled field by field in
/// UpdateLastPlayerInfo.
/// </summary>
public class ServerPlayerShortInfo
{
    public int serverId;
    public string roleName;
    public int roleLevel;
    public string roleId;
    public int fightCharacterId;
    public int fightCharacterStage;
    public int fightCharacterGrowthLevel;
}
