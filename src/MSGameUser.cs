/// <summary>
/// Account record for a game user: identity, session and source token, channels, login history and
/// ban flag.
/// </summary>
public class MSGameUser
{
    public int id { get; set; }

    public int sourceId
    {
        get
        {
            // 1 for guests; otherwise the numeric value of the current channel's source, read from
            // GameConfig.Channel on each access.
            return guest ? 1 : (int)GameConfig.Channel.source;
        }
    }

    public bool guest { get; set; }
    public string userId { get; set; }
    public string name { get; set; }
    public string language { get; set; }
    public string sessionId { get; set; }
    public string sourceToken { get; set; }
    public string channel { get; set; }
    public string paymentChannel { get; set; }
    public long createTime { get; set; }
    public string lastLoginIp { get; set; }
    public string lastLoginRegion { get; set; }
    public long lastLoginTime { get; set; }
    public bool banned { get; set; }

    public MSGameUser()
    {
    }
}
