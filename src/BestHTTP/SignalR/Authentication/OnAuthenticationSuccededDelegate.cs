namespace BestHTTP.SignalR.Authentication
{
    /// <summary>
    /// Will be called when the authentication succeded. Here you can grab data that will be used in PrepareRequest functions.
    /// </summary>
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
}
