/// <summary>
/// Read-only base stats: hp, atk, spd, def and res.
/// </summary>
public interface IYAttribute
{
    int hp { get; }
    int atk { get; }
    int spd { get; }
    int def { get; }
    int res { get; }
}
