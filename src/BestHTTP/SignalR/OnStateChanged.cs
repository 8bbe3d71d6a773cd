namespace BestHTTP.SignalR
{
    /// <summary>
    /// Called when the connection state changed.
    /// </summary>
    /// <param name="connection">Reference to the connection object.</param>
    /// <param name="oldState">Old state of the connection</param>
    /// <param name="newState">New state of the connection</param>
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
}
