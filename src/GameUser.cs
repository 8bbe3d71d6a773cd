/// <summary>
/// Plain user record with a numeric id, a user id string and a device token.
/// </summary>
public class GameUser
{
    public long id { get; set; }
    public string userId { get; set; }
    public string deviceToken { get; set; }

    public GameUser()
    {
    }
}
