/*
 * Protocols the HTTP layer tells apart, with Unknown as the first, zero value.
 */
namespace BestHTTP
{
    public enum SupportedProtocols
    {
        Unknown,
        HTTP,
        WebSocket,
        ServerSentEvents
    }
}
