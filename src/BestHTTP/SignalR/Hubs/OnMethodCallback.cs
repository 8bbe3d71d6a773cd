using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{

    /// <summary>
    /// Called when the server called a new method.
    /// </summary>
    /// <param name="hub">The instance of the Hub that sent out the call.</param>
    /// <param name="method">The name of the method in the server.</param>
    /// <param name="args">Array of arguments passed by the server. Can be null or a zero item long array!</param>
    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);

    /// <summary>
    /// Called when the server called a new method.
    /// </summary>
    /// <param name="hub">The instance of the Hub that sent out the call.</param>
    /// <param name="methodCall">The called methods name and arguments.</param>
    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);

    /// <summary>
    /// Called when the result was received from the server for our call.
    /// </summary>
    /// <param name="hub">The instance of the Hub that sent out the call.</param>
    /// <param name="originalMessage">The original sent method message.</param>
    /// <param name="result">The response of the server.</param>
    public delegate void OnMethodResultDelegate(Hub hub, ClientMessage originalMessage, ResultMessage result);

    /// <summary>
    /// Called when the server reported a failure for our call.
    /// </summary>
    /// <param name="hub">The instance of the Hub that sent out the call.</param>
    /// <param name="originalMessage">The original sent method message.</param>
    /// <param name="error">The error response of the server.</param>
    public delegate void OnMethodFailedDelegate(Hub hub, ClientMessage originalMessage, FailureMessage error);

    /// <summary>
    /// Called when an update about a sent method arrived.
    /// </summary>
    /// <param name="hub">The instance of the Hub that sent out the call.</param>
    /// <param name="originialMessage">The original sent method message.</param>
    /// <param name="progress">The progress report of the server.</param>
    public delegate void OnMethodProgressDelegate(Hub hub, ClientMessage originialMessage, ProgressMessage progress);
}
