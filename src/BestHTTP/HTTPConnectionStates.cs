namespace BestHTTP
{
    /// <summary>
    /// Called when a connection can be recycled.
    /// </summary>
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);

    /// <summary>
    /// Possible states of a HTTP connection.
    /// </summary>
    internal enum HTTPConnectionStates
    {
        Initial,
        Processing,
        Redirected,
        Upgraded,
        WaitForProtocolShutdown,
        /// <summary>
        /// A connection waiting here is reported through HTTPConnectionRecycledDelegate before it
        /// is reused.
        /// </summary>
        WaitForRecycle,
        Free,
        AbortRequested,
        TimedOut,
        Closed
    }
}
