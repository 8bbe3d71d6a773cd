/// <summary>
/// Product kinds numbered from 1, so zero matches no member.
/// </summary>
public enum IapType
{
    Crystal = 1,
    Promotion = 2,
    Membership = 3,
}
