/// <summary>
/// Monthly card purchase entry. rewardPerDay is parsed as a 'currencyId|amount' Money, and other
/// keys, duration included, go to the base setter.
/// </summary>
public class IapMonthlyCard : IapItem
{
    public Money rewardPerDay { get; set; }
    public int duration { get; set; }

    public override void SetValueForKey(string key, object val)
    {
        switch( key )
        {
        case "rewardPerDay":
            rewardPerDay = FieldTransform.MoneyTransform( val.ToString() );
            break;
        default:
            base.SetValueForKey( key, val );
            break;
        }
    }
}
