using System;

namespace BestHTTP.SignalR
{
    /// <summary>
    /// This delegate will be called just before sending a new request.
    /// </summary>
    /// <param name="connection">Reference to the connection object.</param>
    /// <param name="req">The prepared request object.</param>
    /// <param name="type">Type of the sent message from the client.</param>
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);
}
