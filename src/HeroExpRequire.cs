/// <summary>
/// Experience row for one level; GetNext asks DataHelper for the row at level + 1.
/// </summary>
public class HeroExpRequire:CModel
{
    public int level { get; set; }
    public int expRequire { get; set; }
    public int gainSp { get; set; }
    public int cumulativeExpRequired { get; set; }

    public HeroExpRequire GetNext()
    {
        return DataHelper.GetHeroExpRequire(level + 1);
    }
}
