namespace BestHTTP.ServerSentEvents
{
    /// <param name="eventSource">The EventSource instance.</param>
    public delegate bool OnRetryDelegate(EventSource eventSource);
}
