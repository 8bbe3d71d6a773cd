/// <summary>
/// Crystal purchase entry whose reward and bonus are parsed as 'currencyId|amount' Money values.
/// </summary>
public class IapMoney : IapItem
{
    public Money reward { get; set; }
    public Money bonus { get; set; }
    public bool acceptCoupon { get; set; }

    public override void SetValueForKey(string key, object val)
    {
        switch( key )
        {
        case "reward":
            reward = FieldTransform.MoneyTransform( val.ToString() );
            break;
        case "bonus":
            bonus = FieldTransform.MoneyTransform( val.ToString() );
            break;
        default:
            base.SetValueForKey( key, val );
            break;
        }

        // Runs after every key, whichever branch handled it, so a loaded row always ends up typed
        // Crystal.
        iapType = IapType.Crystal;
    }
}
