/*
 * Holds a server list response: the players, the servers keyed by id, and the source and game
 * values. A private FullSerializer converter rebuilds the servers dictionary from a JSON array and
 * passes every other property to the base ModelConverter. Per-server player lists are built on the
 * first GetPlayers call and then cached. That cache reflects players as they were at that call.
 */
using System.Collections.Generic;
using FullSerializer;

/// <summary>
///  MSServerList(服务器列表)模型。
/// </summary>
[fsObject(Converter = typeof(MSServerList.JsonConverter))]
public class MSServerList
{
    /// <summary>
    /// 服务器来源。
    /// </summary>
    public MSValue source { get; set; }

    /// <summary>
    /// 游戏类型。
    /// </summary>
    public MSValue game { get; set; }

    /// <summary>
    /// MSPlayer信息列表.
    /// </summary>
    public List<MSPlayer> players { get; set; }

    /// <summary>
    /// 服务器列表.
    /// </summary>
    public Dictionary<int, MSServer> servers { get; set; }
    /// <summary>
    /// Players grouped by serverId. It stays null until GetPlayersDict first runs and is not
    /// rebuilt if players changes afterwards.
    /// </summary>
    private Dictionary<int,List<MSPlayer>> _playersDict;

    private Dictionary<int, List<MSPlayer>> GetPlayersDict()
    {
        if (_playersDict != null) return (_playersDict);
        _playersDict = new Dictionary<int, List<MSPlayer>>();
        foreach(var player in players)
        {
            // Creates a bucket on the first player seen for a server. For example, players on
            // servers 3, 3 and 5 give key 3 with two players and key 5 with one.
            if(!_playersDict.ContainsKey(player.serverId)) _playersDict.Add(player.serverId,new List<MSPlayer>());
            _playersDict[player.serverId].Add(player);
        }
        return (_playersDict);
    }

    public List<MSPlayer> GetPlayers(int serverId)
    {
        List<MSPlayer> retVal;
        // Returns null, not an empty list, for a server with no players.
        return (GetPlayersDict().TryGetValue(serverId, out retVal) ? retVal : null);
    }

    public MSServer GetServer(int serverId)
    {
        MSServer retVal;
        return (servers.TryGetValue(serverId, out retVal) ? retVal : null);
    }


    private class JsonConverter : ModelConverter<MSServerList>
    {
        protected override fsResult SerializeProperty(Dictionary<string, fsData> data, ref MSServerList model, string propName)
        {
            var ret = fsResult.Success;
            fsData fld = null;
            // An absent or JSON-null property is skipped: the model keeps its current value and
            // success is reported.
            if (!data.TryGetValue(propName, out fld) || fld == null || fld.IsNull)
                return (ret);
            switch (propName)
            {
                case "servers":
                    var servers = JSON.Decode<List<MSServer>>(fld);
                    model.servers = new Dictionary<int, MSServer>();
                    foreach(var server in servers)
                    {
                        // Indexer assignment, so a later server with the same id replaces the
                        // earlier one.
                        model.servers[server.id] = server;
                    }
                    break;
                default:
                    ret += base.SerializeProperty(data, ref model, propName);
                    break;
            }
            return (ret);
        }
    }

}
