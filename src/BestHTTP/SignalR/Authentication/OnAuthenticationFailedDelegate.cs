namespace BestHTTP.SignalR.Authentication
{
    /// <summary>
    /// Will be called when an authentication session failed. Here you can display some error to the user.
    /// </summary>
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);
}
