using System;
using System.Linq;

namespace BestHTTP
{
    /// <summary>
    /// State of a HTTPRequest object.
    /// 
    /// <img src="../Images/HTTPRequestStates.png" alt="HTTPRequestStates state machine"/>
    /// </summary>
    public enum HTTPRequestStates
    {
        Initial,            ///< The request is in its initial state. Its waiting for its turn to process it
        Queued,             ///< The request is in the queue. If <see cref="HTTPRequest.Priority"/> set then sorting by priority.
        Processing,         ///< The request is currently being processed
        /// <summary>
        /// Finished, Error, Aborted, ConnectionTimedOut and TimedOut all end a request. Only
        /// Finished means it completed without a problem.
        /// </summary>
        Finished,           ///< The request is finished without any problem
        Error,              ///< An error occured while processing the request. For detailed info, please check HTTPRequest.Exception!
        Aborted,            ///< The request aborted by the client
        ConnectionTimedOut, ///< Connection time out occured while trying to establishing the connection to the server
        TimedOut            ///< No response received from the server in the given time.
    }
}
