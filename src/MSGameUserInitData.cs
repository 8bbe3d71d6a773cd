using System.Collections.Generic;

/// <summary>
/// GameUser+Player 组合。用于比如游戏初始化之类的接口返回。
/// </summary>
public class MSGameUserInitData
{
    public int gameId { get; set; }
    /// <summary>
    /// 上次使用的角色ID。
    /// </summary>
    public long lastPlayerId { get; set; }
    /// <summary>
    /// GameUser。
    /// </summary>
    public MSGameUser gameUser { get; set; }
    /// <summary>
    /// Player列表。
    /// </summary>
    public List<MSPlayer> players { get; set; }
    /// <summary>
    /// 是否是新建角色。
    /// </summary>
    public bool newPlayer { get; set; }

    /// <summary>
    /// 获取上次游戏时的角色。
    /// </summary>
    /// <returns></returns>
    public MSPlayer GetLastPlayer()
    {
        // Returns null when the player list is null or no player's id equals lastPlayerId. The id
        // is an int and is widened to long for the comparison.
        return players == null ? null : players.Find(p => p.id == lastPlayerId);
    }
    

    /// <summary>
    /// 添加一个Player。
    /// </summary>
    /// <param name="player"></param>
    public void AddPlayer(MSPlayer player)
    {
        // Creates the list lazily on the first add, so a response that had no players can still
        // take a new one.
        players = players ?? new List<MSPlayer>();
        players.Add(player);
    }
}
