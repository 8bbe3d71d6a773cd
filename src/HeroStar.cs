/// <summary>
/// Hero star row that normalizes figureId through Utils.CheckInt and passes every other key to
/// FigureStar's setter.
/// </summary>
public class HeroStar:FigureStar
{
    public override void SetValueForKey(string key, object val)
    {
        switch(key)
        {
        case "figureId":
            figureId = Utils.CheckInt(val);
            break;
        default:
            base.SetValueForKey(key, val);
            break;
        }
    }
}
