/// <summary>
/// Extends the base stats with the growth values hpGrow, atkGrow, spdGrow, defGrow and resGrow.
/// </summary>
public interface IFigureAttribute : IYAttribute
{
    int hpGrow { get; }
    int atkGrow { get; }
    int spdGrow { get; }
    int defGrow { get; }
    int resGrow { get; }
}
