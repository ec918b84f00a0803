/*
 * Wraps each log4net logger in ExtendedLogImpl, which adds Verbose, Trace and Notice levels to the
 * usual ILog ones. GetLogger looks the logger up by the type's assembly and the type. Each level
 * has an enabled check, a plain log call, and a Format variant that builds its string only after
 * that check.
 */
using System;
using System.Globalization;
using log4net.Core;

namespace Galvitix.Core.Logging
{
    /// <summary>
    /// Hands out <see cref="IExtendedLog"/> loggers, the log4net extension pattern over
    /// <see cref="LogImpl"/>.
    /// </summary>
    internal static class ExtendedLogManager
    {
        public static IExtendedLog GetLogger(Type type)
        {
            // A new wrapper is made on every call, around the logger log4net's LoggerManager
            // returns for that assembly's repository and type.
            return new ExtendedLogImpl(LoggerManager.GetLogger(type.Assembly, type));
        }

        private class ExtendedLogImpl : LogImpl, IExtendedLog
        {
            /// <summary>
            /// The type that callers go through, so that log4net skips it when it looks for
            /// the caller's location.
            /// </summary>
            private static readonly Type ms_declaringType = typeof(ExtendedLogImpl);

            public ExtendedLogImpl(ILogger logger) : base(logger)
            {
            }

            public bool IsVerboseEnabled
            {
                // Each check asks the wrapped logger at the moment of the call, so it follows the
                // level configured at that time.
                get { return Logger.IsEnabledFor(Level.Verbose); }
            }

            public bool IsTraceEnabled
            {
                get { return Logger.IsEnabledFor(Level.Trace); }
            }

            public bool IsNoticeEnabled
            {
                get { return Logger.IsEnabledFor(Level.Notice); }
            }

            public void Verbose(object message)
            {
                // No exception is passed at these extra levels.
                Logger.Log(ms_declaringType, Level.Verbose, message, null);
            }

            public void Trace(object message)
            {
                Logger.Log(ms_declaringType, Level.Trace, message, null);
            }

            public void Notice(object message)
            {
                Logger.Log(ms_declaringType, Level.Notice, message, null);
            }

            public void VerboseFormat(string format, params object[] args)
            {
                // The check keeps disabled levels from formatting. Formatting uses the invariant
                // culture, so numbers and dates read the same on every machine.
                if (IsVerboseEnabled)
                    Verbose(string.Format(CultureInfo.InvariantCulture, format, args));
            }

            public void TraceFormat(string format, params object[] args)
            {
                if (IsTraceEnabled)
                    Trace(string.Format(CultureInfo.InvariantCulture, format, args));
            }

            public void NoticeFormat(string format, params object[] args)
            {
                if (IsNoticeEnabled)
                    Notice(string.Format(CultureInfo.InvariantCulture, format, args));
            }
        }
    }
}
