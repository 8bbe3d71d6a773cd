/// <summary>
/// 月卡面板。
/// </summary>
public class MembershipDashboard : Model
{
    /// <summary>
    /// 月卡。
    /// </summary>
    public ActorMembership membership { get; set; }
}
