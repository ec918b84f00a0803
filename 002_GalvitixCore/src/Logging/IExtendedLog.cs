using System;
using log4net;

namespace Galvitix.Core.Logging
{
    /// <summary>
    /// A log4net logger that also logs at the Verbose, Trace and Notice levels.
    /// </summary>
    internal interface IExtendedLog : ILog
    {
        bool IsVerboseEnabled { get; }
        bool IsTraceEnabled { get; }
        bool IsNoticeEnabled { get; }

        void Verbose(object message);
        void Trace(object message);
        void Notice(object message);

        void VerboseFormat(string format, params object[] args);
        void TraceFormat(string format, params object[] args);
        void NoticeFormat(string format, params object[] args);
    }
}
