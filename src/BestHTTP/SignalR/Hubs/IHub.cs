using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// Common abstract methods that must be implemented of a Hub class.
    /// </summary>
    public interface IHub
    {
        /// <summary>
        /// Reference to the parent connection instance.
        /// </summary>
        Connection Connection { get; set; }

        /// <summary>
        /// Sends out the given message to the server.
        /// </summary>
        bool Call(ClientMessage msg);

        /// <summary>
        /// Called when a messageId was sent and now we received its response from the server. This function will be called to filter out that messages.
        /// </summary>
        bool HasSentMessageId(ulong id);

        /// <summary>
        /// Called when the connection abort or close it.
        /// </summary>
        void Close();

        /// <summary>
        /// Called when the hub received a message.
        /// </summary>
        void OnMethod(MethodCallMessage msg);

        /// <summary>
        /// Called when the hub received a message.
        /// </summary>
        void OnMessage(IServerMessage msg);
    }
}
