namespace BestHTTP.ServerSentEvents
{
    /// <param name="eventSource">The EventSource instance.</param>
    /// <param name="message">The received message.</param>
    public delegate void OnEventDelegate(EventSource eventSource, Message message);
}
