using System;

namespace BestHTTP.Logger
{
    /// <summary>
    /// Ordered from most to least verbose. A chosen level keeps messages at that level and above;
    /// None turns logging off.
    /// </summary>
    public enum Loglevels : byte
    {
        /// <summary>
        /// Very detailed log information.
        /// </summary>
        All,

        /// <summary>
        /// Informational messages that highlight the progress of the application at coarse-grained level.
        /// </summary>
        Information,

        /// <summary>
        /// Potentially harmful situations.
        /// </summary>
        Warning,

        /// <summary>
        /// Error events that might still allow the application to continue running.
        /// </summary>
        Error,

        /// <summary>
        /// Very severe error events that will presumably lead the application to abort.
        /// </summary>
        Exception,

        /// <summary>
        /// Nothing will be logged.
        /// </summary>
        None
    }
}
