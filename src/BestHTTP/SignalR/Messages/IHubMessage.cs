namespace BestHTTP.SignalR.Messages
{
    /// <summary>
    /// Hub messages must implement this interface for easier identification of messages.
    /// </summary>
    public interface IHubMessage
    {
        /// <summary>
        /// Returns an identifier of the hub message. 0 If it isn't needed for me.
        /// </summary>
        ulong InvocationId { get; }
    }
}
