/// <summary>
/// Describes one guided move as a press cell (sx, sy) and a release cell (ex, ey), plus the panel
/// name shown for that step. Guide accepts a map press only on the start cell and a release only on
/// the end cell.
/// </summary>
public class RoundStep
{
    public static RoundStep Initialize(int sx, int sy, int ex, int ey)
    {
        RoundStep roundStep = new RoundStep();
        roundStep.sx = sx;
        roundStep.sy = sy;
        roundStep.ex = ex;
        roundStep.ey = ey;
        return roundStep;
    }

    public static RoundStep Initialize(string tipPanel, int sx, int sy, int ex, int ey)
    {
        RoundStep roundStep = RoundStep.Initialize(sx, sy, ex, ey);
        roundStep.tipPanel = tipPanel;
        return roundStep;
    }

    public int sx { get; set; }

    public int sy { get; set; }

    public int ex { get; set; }

    public int ey { get; set; }

    public string tipPanel { get; set; }
}
