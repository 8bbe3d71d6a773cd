/*
 * Startup payload bundling the actor, the session id, system time and time zone, auth status, geo
 * country and client config key-value pairs.
 */
using System.Collections.Generic;

public class InitialBean
{
    public Actor actor { get; set; }
    public string sessionId { get; set; }
    public int waitting { get; set; }
    public long timeZone { get; set; }
    public long systemTime { get; set; }
    public int authStatus { get; set; }
    public string geoCountry { get; set; }
    public Dictionary<string, string> clientConfigs { get; set; }

    public InitialBean()
    {
    }
}
