using System;
using System.Linq;

namespace BestHTTP.Extensions
{
    #region Heartbeat Processing

    /// <summary>
    /// Interface for EventSource's heartbeat implementation.
    /// </summary>
    public interface IHeartbeat
    {
        /// <summary>
        /// This function will be called periodically by the EventSource's heartbeat mechanism.
        /// </summary>
        /// <param name="dif">Difference from the last invocation.</param>
        void OnHeartbeatUpdate(TimeSpan dif);
    }

    #endregion
}
