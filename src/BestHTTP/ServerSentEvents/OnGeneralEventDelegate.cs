namespace BestHTTP.ServerSentEvents
{
    /// <param name="eventSource">The EventSource instance.</param>
    public delegate void OnGeneralEventDelegate(EventSource eventSource);
}
