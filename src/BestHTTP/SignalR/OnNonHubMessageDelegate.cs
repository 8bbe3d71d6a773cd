namespace BestHTTP.SignalR
{
    /// <summary>
    /// Message delegate that isn't generates by a Hub.
    /// </summary>
    /// <param name="connection">Reference to the connection object.</param>
    /// <param name="data">The received data.</param>
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
}
