namespace BestHTTP.SignalR
{
    /// <summary>
    /// Called when the connection become opened.
    /// </summary>
    /// <param name="connection">Reference to the connection object.</param>
    public delegate void OnConnectedDelegate(Connection connection);
}
