namespace BestHTTP.SignalR
{
    /// <summary>
    /// Called when the connection closed.
    /// </summary>
    /// <param name="connection">Reference to the connection object.</param>
    public delegate void OnClosedDelegate(Connection connection);
}
