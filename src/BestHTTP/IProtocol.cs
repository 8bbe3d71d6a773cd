using BestHTTP.ServerSentEvents;
using BestHTTP.WebSocket;

namespace BestHTTP
{
    /// <summary>
    /// Callers keep calling HandleEvents and check IsClosed, because a single call can return
    /// early.
    /// </summary>
    public interface IProtocol
    {
        /// <summary>
        /// True if the protocol closed and no further communication can be done.
        /// </summary>
        bool IsClosed { get; }

        /// <remarks>This function might return to the caller earlier than the expected! Always check the current State of the Protocol to get its actual state!</remarks>
        /// <summary>
        /// Will send out and receive network data and transform the data into HTTPResponse/Message/Packet object(s).
        /// </summary>
        void HandleEvents();
    }
    
    /// <param name="req">The request object.</param>
    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);
}
