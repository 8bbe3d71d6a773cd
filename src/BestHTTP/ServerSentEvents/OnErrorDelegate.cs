namespace BestHTTP.ServerSentEvents
{
    /// <param name="eventSource">The EventSource instance.</param>
    /// <param name="error">The error message.</param>
    public delegate void OnErrorDelegate(EventSource eventSource, string error);
}
