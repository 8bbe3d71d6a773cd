/// <summary>
/// Social data entry that adds an evaluate string.
/// </summary>
public class Leaderboard:SocialData
{
    public Leaderboard()
    {
    }

    public string evaluate { get; set; }
}
