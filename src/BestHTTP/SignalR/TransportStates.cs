namespace BestHTTP.SignalR
{
    /// <summary>
    /// Possible states of a ITransport implementation.
    /// </summary>
    public enum TransportStates
    {
        /// <summary>
        /// Reconnecting is separate from Connecting, so a first connect can be told from a
        /// recovery.
        /// </summary>
        Initial,

        Connecting,
        Reconnecting,

        Starting,
        Started,
        Closing,
        Closed
    }
}
