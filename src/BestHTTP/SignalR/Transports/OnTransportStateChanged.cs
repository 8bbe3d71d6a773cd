using BestHTTP.WebSocket;

namespace BestHTTP.SignalR.Transports
{
    /// <param name="transport">The returning transport instance.</param>
    /// <param name="oldState">The transport's old state.</param>
    /// <param name="newState">The transport's new state.</param>
    public delegate void OnTransportStateChangedDelegate(TransportBase transport, TransportStates oldState, TransportStates newState);
}
