namespace BestHTTP.ServerSentEvents
{
    /// <param name="eventSource">The EventSource instance.</param>
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);
}
