using BestHTTP.WebSocket;

namespace BestHTTP.SignalR
{
    /// <summary>
    /// Possible states of the Connection object.
    /// </summary>
    public enum ConnectionStates
    {
        Initial,

        /// <summary>
        /// Authentication runs before negotiation, and only when a provider is set.
        /// </summary>
        Authenticating,

        /// <summary>
        /// Negotiation picks the transport before connecting.
        /// </summary>
        Negotiating,

        /// <summary>
        /// The protocol is connecting. New calls are queued.
        /// </summary>
        Connecting,

        /// <summary>
        /// The protocol is open. It can send out and receive messages.
        /// </summary>
        Connected,

        /// <summary>
        /// Reconnecting to the hub.
        /// </summary>
        Reconnecting,

        /// <summary>
        /// Connection is closed. No more communication can be done.
        /// </summary>
        Closed
    }
}
