using BestHTTP;

namespace BestHTTP.SignalR.Authentication
{
    /// <summary>
    /// A provider reports its outcome only through the two events, and the connection waits for one
    /// of them before going on. PrepareRequest then applies what authentication gathered to every
    /// outgoing request.
    /// </summary>
    public interface IAuthenticationProvider
    {
        /// <summary>
        /// If this provider needs a pre-authentication message. It must be set before the connection sets up its transport methods! (Eg. call it in the Connection's OnAuthenticationSuccessded delegate!)
        /// </summary>
        bool IsPreAuthRequired { get; }

        /// <summary>
        /// Called when the authentication succeded and the communication to the server can be continued.
        /// </summary>
        event OnAuthenticationSuccededDelegate OnAuthenticationSucceded;

        /// <summary>
        /// Called when the authentication failed, display something to the user to correct the validation issue.
        /// </summary>
        event OnAuthenticationFailedDelegate OnAuthenticationFailed;

        /// <summary>
        /// Called to let the provider do its job and call one of the two event listed above when it's done.
        /// </summary>
        void StartAuthentication();

        /// <summary>
        /// Called just before sending out any requests to the server.
        /// </summary>
        void PrepareRequest(HTTPRequest request, RequestTypes type);
    }
}
