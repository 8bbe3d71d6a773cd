using System;

namespace BestHTTP.Logger
{
    /// <summary>
    /// Messages ranked below Level are skipped. Loglevels runs from All to None, so None silences
    /// everything. Each level has its own format string. division names the calling component, so
    /// one logger can serve several clients.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Under which level log it.
        /// </summary>
        Loglevels Level { get; set; }

        /// <summary>
        /// What format string should be used for Verbose logs.
        /// </summary>
        string FormatVerbose { get; set; }

        /// <summary>
        /// What format string should be used for Information logs.
        /// </summary>
        string FormatInfo { get; set; }

        /// <summary>
        /// What format string should be used for Warning logs.
        /// </summary>
        string FormatWarn { get; set; }

        /// <summary>
        /// What format string should be used for Error logs.
        /// </summary>
        string FormatErr { get; set; }

        /// <summary>
        /// What format string should be used for Exception logs.
        /// </summary>
        string FormatEx { get; set; }

        /// <summary>
        /// A Verbose log.
        /// </summary>
        /// <param name="division">An identifier string of the logger client.</param>
        /// <param name="verb">A verbose description about the event.</param>
        void Verbose(string division, string verb);

        /// <summary>
        /// An Information log.
        /// </summary>
        /// <param name="division">An identifier string of the logger client.</param>
        /// <param name="info">A description about the event.</param>
        void Information(string division, string info);

        /// <summary>
        /// A Warning log.
        /// </summary>
        /// <param name="division">An identifier string of the logger client.</param>
        /// <param name="warn">A description about the warning.</param>
        void Warning(string division, string warn);

        /// <summary>
        /// An Error log.
        /// </summary>
        /// <param name="division">An identifier string of the logger client.</param>
        /// <param name="err">A description about the event.</param>
        void Error(string division, string err);

        /// <summary>
        /// An Exception log.
        /// </summary>
        /// <param name="division">An identifier string of the logger client.</param>
        /// <param name="msg">A description about the exception.</param>
        /// <param name="ex">The thrown exception.</param>
        void Exception(string division, string msg, Exception ex);
    }
}
