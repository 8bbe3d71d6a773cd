/// <summary>
/// Builds a single TPSDK on first access and caches it in a static field. The account and payment
/// pair is chosen by GameConfig.Channel.source, and an unrecognised source falls back to the Unic
/// pair and logs an error. Later accesses return the cached instance, so a change of source after
/// the first access is not picked up.
/// </summary>
public static class SDKFactory
{
    private static TPSDK _sdk;

    public static TPSDK SDK
    {
        get
        {
            if (_sdk != null)
                return _sdk;

            switch (GameConfig.Channel.source)
            {
                case GameConfig.Source.UNIC:
                    _sdk = new TPSDK(new UnicAccount(), new UnicPayment());
                    break;
                case GameConfig.Source.BRALEZA:
                    _sdk = new TPSDK(new BralezaAccount(), new BralezaPayment());
                    break;
                case GameConfig.Source.GOOGLE:
                    _sdk = new TPSDK(new GooglePlayerAccount(), new GooglePlayerPayment());
                    break;
                case GameConfig.Source.APPLE:
                    _sdk = new TPSDK(new AppleStoreAccount(), new AppleStorePayment());
                    break;
                default:
                    _sdk = new TPSDK(new UnicAccount(), new UnicPayment());
                    Log.Error("channel source not found!");
                    break;
            }
            
            return _sdk;
        }
    }
}
