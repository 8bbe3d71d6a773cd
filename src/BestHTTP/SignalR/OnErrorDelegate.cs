namespace BestHTTP.SignalR
{
    /// <summary>
    /// Called when an connecteion or protocol error occured. If the connection is persistent, after calling this the connection done its best to recover.
    /// </summary>
    /// <param name="connection">Reference to the connection object.</param>
    /// <param name="error">Cause why the error occured.</param>
    public delegate void OnErrorDelegate(Connection connection, string error);
}
