// Stand-in of the BestHTTP library (not its code): the SignalR, Server-Sent Events and WebSocket
// types that the delegates and interfaces of BestHTTP's fragment in src/BestHTTP name. The game
// opens no such connection, so they are names only, with no members.
namespace BestHTTP
{
    internal abstract class ConnectionBase { }
}

namespace BestHTTP.ServerSentEvents
{
    public class EventSource { }
    public sealed class Message { }
}

namespace BestHTTP.SignalR
{
    public sealed class Connection { }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub { }
}

namespace BestHTTP.SignalR.Messages
{
    public struct ClientMessage { }
    public sealed class MethodCallMessage { }
    public sealed class ResultMessage { }
    public sealed class FailureMessage { }
    public sealed class ProgressMessage { }
}

namespace BestHTTP.SignalR.Transports
{
    public abstract class TransportBase { }
}

// Imported by the fragment and never used.
namespace BestHTTP.WebSocket { }
