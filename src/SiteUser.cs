/// <summary>
/// Site user.
/// </summary>
public class SiteUser
{
    public SiteUser()
    {
    }

    #region Properties

    /// <summary>
    /// A numeric id, with userid kept as a separate string; Unic fills this type from login and
    /// registration responses.
    /// </summary>
    public long id { get; set; }

    public string username { get; set; }

    public string email { get; set; }

    public string sessionId { get; set; }

    public bool guest { get; set; }

    public string userid { get; set; }

    #endregion
}
