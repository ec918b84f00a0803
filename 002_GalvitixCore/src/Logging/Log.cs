using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Galvitix.Core.Settings.App;

namespace Galvitix.Core.Logging
{
    /// <summary>
    /// Logging functionallity (using log4net).
    /// The various levels of logging are (in descending order of severity):
    ///     - fatal
    ///     - error
    ///     - warn
    ///     - notice
    ///     - info
    ///     - debug
    ///     - trace
    ///     - verbose
    ///     
    /// Instructions for use:
    /// To log something use one of the Fatal, Error, Warn, Notice, Info, Debug, Trace or Verbose
    /// functions, where the text is contained in the first parameter. Example:
    ///     Log.Debug("This is a DEBUG");
    ///     
    /// To check if a logging level is enabled use the parameterless overloads. Example:
    ///     if (Log.Debug())
    ///     { ... }
    ///     
    /// In addition, a console window is opened for debugging when console logging is enabled.
    /// While this window is open, all logging to it can be viewed.
    /// </summary>
    public static class Log
    {
        #region Data

        /// <summary>
        /// This guards the one-time setup in Initialize. The logging calls themselves only read
        /// m_isInited and m_logger without locking.
        /// </summary>
        private static readonly object m_lock = new object();
        private static bool m_isInited = false;
        private static bool m_isConsoleAllocated = false;

        #endregion //Data

        #region Extern Functions

        /// <summary>
        /// Creates an external console and redirects console streams.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern bool AllocConsole();

        #endregion //Extern Functions

        private static IExtendedLog m_logger;

        #region Initialization

        /// <summary>
        /// Initializes logging.
        /// This method would take the log settings and apply them to the logging mechanism.
        /// This should be called before an actual logging is performed (for example before
        /// calling Log.Info("...")).
        /// </summary>
        public static void Initialize()
        {
            // Double-checked initialisation: the first check avoids taking the lock on later
            // calls, and the second stops two racing threads from adding the appenders twice.
            if (!m_isInited)
            {
                lock (m_lock)
                {
                    if (!m_isInited)
                    {
                        LogConfiguration logConfig = new LogConfiguration();
                        // A console window is only created when the console appender is not
                        // switched off. IsConsoleAllocated shows whether that happened.
                        if (logConfig.ColoredConsoleAppender.Threshold != Level.Off)
                        {
                            AllocConsole();
                            m_isConsoleAllocated = true;
                        }
                        Logger log4NetRootLogger = ((Hierarchy) LogManager.GetRepository()).Root;
                        log4NetRootLogger.AddAppender(logConfig.RollingFileAppender);
                        log4NetRootLogger.AddAppender(logConfig.ColoredConsoleAppender);
                        // The root level is set to the lowest level, so every event reaches the
                        // appenders. What is actually written depends on each appender's own
                        // threshold.
                        log4NetRootLogger.Repository.Configured = true;
                        log4NetRootLogger.Level = Level.Verbose;

                        // m_logger is assigned before m_isInited is set. Callers only check the
                        // flag, so the logger must exist once the flag is true.
                        m_logger = ExtendedLogManager.GetLogger(typeof(Log));

                        m_isInited = true;
                    }
                }
            }
        }

        #endregion // Initialization

        #region Is...() methods

        /// <summary>
        /// Checks if Verbose level logging is enabled.
        /// </summary>
        /// <returns>True if enabled, false otherwise.</returns>
        public static bool Verbose()
        {
            // Before Initialize these checks report every level as disabled and do not touch
            // m_logger, so callers can guard their logging before setup without a null reference.
            if (!m_isInited)
            {
                return false;
            }
            return m_logger.IsVerboseEnabled;
        }

        /// <summary>
        /// Checks if Trace level logging is enabled.
        /// </summary>
        /// <returns>True if enabled, false otherwise.</returns>
        public static bool Trace()
        {
            if (!m_isInited)
            {
                return false;
            }
            return m_logger.IsTraceEnabled;
        }

        /// <summary>
        /// Checks if Debug level logging is enabled.
        /// </summary>
        /// <returns>True if enabled, false otherwise.</returns>
        public static bool Debug()
        {
            if (!m_isInited)
            {
                return false;
            }
            return m_logger.IsDebugEnabled;
        }

        /// <summary>
        /// Checks if Info level logging is enabled.
        /// </summary>
        /// <returns>True if enabled, false otherwise.</returns>
        public static bool Info()
        {
            if (!m_isInited)
            {
                return false;
            }
            return m_logger.IsInfoEnabled;
        }

        /// <summary>
        /// Checks if Notice level logging is enabled.
        /// </summary>
        /// <returns>True if enabled, false otherwise.</returns>
        public static bool Notice()
        {
            if (!m_isInited)
            {
                return false;
            }
            return m_logger.IsNoticeEnabled;
        }

        /// <summary>
        /// Checks if Warn level logging is enabled.
        /// </summary>
        /// <returns>True if enabled, false otherwise.</returns>
        public static bool Warn()
        {
            if (!m_isInited)
            {
                return false;
            }
            return m_logger.IsWarnEnabled;
        }

        /// <summary>
        /// Checks if Error level logging is enabled.
        /// </summary>
        /// <returns>True if enabled, false otherwise.</returns>
        public static bool Error()
        {
            if (!m_isInited)
            {
                return false;
            }
            return m_logger.IsErrorEnabled;
        }

        /// <summary>
        /// Checks if Fatal level logging is enabled.
        /// </summary>
        /// <returns>True if enabled, false otherwise.</returns>
        public static bool Fatal()
        {
            if (!m_isInited)
            {
                return false;
            }
            return m_logger.IsFatalEnabled;
        }

        #endregion // Is...() methods

        #region Simple logging

        /// <summary>
        /// Logs a message at Verbose level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        public static void Verbose(object message)
        {
            // Before Initialize all logging calls are silently dropped. Messages logged that early
            // are lost rather than queued.
            if (m_isInited)
            {
                m_logger.Verbose(message);
            }
        }

        /// <summary>
        /// Logs a message at Trace level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        public static void Trace(object message)
        {
            if (m_isInited)
            {
                m_logger.Trace(message);
            }
        }

        /// <summary>
        /// Logs a message at Debug level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        public static void Debug(object message)
        {
            if (m_isInited)
            {
                m_logger.Debug(message);
            }
        }

        /// <summary>
        /// Logs a message at Info level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        public static void Info(object message)
        {
            if (m_isInited)
            {
                m_logger.Info(message);
            }
        }

        /// <summary>
        /// Logs a message at Notice level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        public static void Notice(object message)
        {
            if (m_isInited)
            {
                m_logger.Notice(message);
            }
        }

        /// <summary>
        /// Logs a message at Warn level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        public static void Warn(object message)
        {
            if (m_isInited)
            {
                m_logger.Warn(message);
            }
        }

        /// <summary>
        /// Logs a message at Error level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        public static void Error(object message)
        {
            if (m_isInited)
            {
                m_logger.Error(message);
            }
        }

        /// <summary>
        /// Logs a message at Fatal level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        public static void Fatal(object message)
        {
            if (m_isInited)
            {
                m_logger.Fatal(message);
            }
        }

        #endregion //Simple logging

        #region Formated logging

        /// <summary>
        /// Logs a message using a format-specifier at Verbose level logging.
        /// </summary>
        /// <param name="format">The format of the message, e.g. 'My name is {0}'.</param>
        /// <param name="args">The value to place in the format.</param>
        public static void Verbose(string format, params object[] args)
        {
            if (m_isInited)
            {
                m_logger.VerboseFormat(format, args);
            }
        }

        /// <summary>
        /// Logs a message using a format-specifier at Trace level logging.
        /// </summary>
        /// <param name="format">The format of the message, e.g. 'My name is {0}'.</param>
        /// <param name="args">The value to place in the format.</param>
        public static void Trace(string format, params object[] args)
        {
            if (m_isInited)
            {
                m_logger.TraceFormat(format, args);
            }
        }

        /// <summary>
        /// Logs a message using a format-specifier at Debug level logging.
        /// </summary>
        /// <param name="format">The format of the message, e.g. 'My name is {0}'.</param>
        /// <param name="args">The value to place in the format.</param>
        public static void Debug(string format, params object[] args)
        {
            if (m_isInited)
            {
                m_logger.DebugFormat(format, args);
            }
        }

        /// <summary>
        /// Logs a message using a format-specifier at Info level logging.
        /// </summary>
        /// <param name="format">The format of the message, e.g. 'My name is {0}'.</param>
        /// <param name="args">The value to place in the format.</param>
        public static void Info(string format, params object[] args)
        {
            if (m_isInited)
            {
                m_logger.InfoFormat(format, args);
            }
        }

        /// <summary>
        /// Logs a message using a format-specifier at Notice level logging.
        /// </summary>
        /// <param name="format">The format of the message, e.g. 'My name is {0}'.</param>
        /// <param name="args">The value to place in the format.</param>
        public static void Notice(string format, params object[] args)
        {
            if (m_isInited)
            {
                m_logger.NoticeFormat(format, args);
            }
        }

        /// <summary>
        /// Logs a message using a format-specifier at Warn level logging.
        /// </summary>
        /// <param name="format">The format of the message, e.g. 'My name is {0}'.</param>
        /// <param name="args">The value to place in the format.</param>
        public static void Warn(string format, params object[] args)
        {
            if (m_isInited)
            {
                m_logger.WarnFormat(format, args);
            }
        }

        /// <summary>
        /// Logs a message using a format-specifier at Error level logging.
        /// </summary>
        /// <param name="format">The format of the message, e.g. 'My name is {0}'.</param>
        /// <param name="args">The value to place in the format.</param>
        public static void Error(string format, params object[] args)
        {
            if (m_isInited)
            {
                m_logger.ErrorFormat(format, args);
            }
        }

        /// <summary>
        /// Logs a message using a format-specifier at Fatal level logging.
        /// </summary>
        /// <param name="format">The format of the message, e.g. 'My name is {0}'.</param>
        /// <param name="args">The value to place in the format.</param>
        public static void Fatal(string format, params object[] args)
        {
            if (m_isInited)
            {
                m_logger.FatalFormat(format, args);
            }
        }

        #endregion //Formated logging

        #region Exception logging

        /// <summary>
        /// Logs an Exception at Verbose level logging.
        /// </summary>
        /// <param name="ex">The exception to log.</param>
        public static void Verbose(Exception ex)
        {
            if (m_isInited)
            {
                // The exception text is built even when the level is disabled, because only
                // m_isInited is checked here.
                m_logger.Verbose(CreateExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Logs an Exception at Trace level logging.
        /// </summary>
        /// <param name="ex">The exception to log.</param>
        public static void Trace(Exception ex)
        {
            if (m_isInited)
            {
                m_logger.Trace(CreateExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Logs an Exception at Debug level logging.
        /// </summary>
        /// <param name="ex">The exception to log.</param>
        public static void Debug(Exception ex)
        {
            if (m_isInited)
            {
                m_logger.Debug(CreateExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Logs an Exception at Info level logging.
        /// </summary>
        /// <param name="ex">The exception to log.</param>
        public static void Info(Exception ex)
        {
            if (m_isInited)
            {
                m_logger.Info(CreateExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Logs an Exception at Notice level logging.
        /// </summary>
        /// <param name="ex">The exception to log.</param>
        public static void Notice(Exception ex)
        {
            if (m_isInited)
            {
                m_logger.Notice(CreateExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Logs an Exception at Warn level logging.
        /// </summary>
        /// <param name="ex">The exception to log.</param>
        public static void Warn(Exception ex)
        {
            if (m_isInited)
            {
                m_logger.Warn(CreateExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Logs an Exception at Error level logging.
        /// </summary>
        /// <param name="ex">The exception to log.</param>
        public static void Error(Exception ex)
        {
            if (m_isInited)
            {
                m_logger.Error(CreateExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Logs an Exception at Fatal level logging.
        /// </summary>
        /// <param name="ex">The exception to log.</param>
        public static void Fatal(Exception ex)
        {
            if (m_isInited)
            {
                m_logger.Fatal(CreateExceptionMessage(ex));
            }
        }

        #endregion // Exception logging

        #region Message and exception logging

        /// <summary>
        /// Logs a message and exception at Verbose level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        /// <param name="ex">The exception to log.</param>
        public static void Verbose(string message, Exception ex)
        {
            if (m_isInited)
            {
                // The message and the exception go out as two separate log events at the same
                // level. Other threads' events can appear between them.
                m_logger.Verbose(message);
                m_logger.Verbose(CreateExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Logs a message and exception at Trace level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        /// <param name="ex">The exception to log.</param>
        public static void Trace(string message, Exception ex)
        {
            if (m_isInited)
            {
                m_logger.Trace(message);
                m_logger.Trace(CreateExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Logs a message and exception at Debug level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        /// <param name="ex">The exception to log.</param>
        public static void Debug(string message, Exception ex)
        {
            if (m_isInited)
            {
                m_logger.Debug(message);
                m_logger.Debug(CreateExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Logs a message and exception at Info level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        /// <param name="ex">The exception to log.</param>
        public static void Info(string message, Exception ex)
        {
            if (m_isInited)
            {
                m_logger.Info(message);
                m_logger.Info(CreateExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Logs a message and exception at Notice level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        /// <param name="ex">The exception to log.</param>
        public static void Notice(string message, Exception ex)
        {
            if (m_isInited)
            {
                m_logger.Notice(message);
                m_logger.Notice(CreateExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Logs a message and exception at Warn level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        /// <param name="ex">The exception to log.</param>
        public static void Warn(string message, Exception ex)
        {
            if (m_isInited)
            {
                m_logger.Warn(message);
                m_logger.Warn(CreateExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Logs a message and exception at Error level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        /// <param name="ex">The exception to log.</param>
        public static void Error(string message, Exception ex)
        {
            if (m_isInited)
            {
                m_logger.Error(message);
                m_logger.Error(CreateExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Logs a message and exception at Fatal level logging.
        /// </summary>
        /// <param name="message">The message to write to the log file.</param>
        /// <param name="ex">The exception to log.</param>
        public static void Fatal(string message, Exception ex)
        {
            if (m_isInited)
            {
                m_logger.Fatal(message);
                m_logger.Fatal(CreateExceptionMessage(ex));
            }
        }

        /// <summary>
        /// Creates a standard exception message to be logged.
        /// </summary>
        /// <param name="ex">The object to turn into a message.</param>
        /// <returns>The created message.</returns>
        private static string CreateExceptionMessage(Exception ex)
        {
            // The culture is switched so that the exception text built below comes out in a fixed
            // culture whatever the user's settings. The previous cultures are put back afterwards.
            // This is not in a finally block, so an exception while building the text would leave
            // en-US set on this thread.
            CultureInfo prevCulture = Thread.CurrentThread.CurrentCulture;
            CultureInfo prevCultureUI = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("en-US");
            StringBuilder sb = new StringBuilder();
            // This throws if ex is null, because ex.Message is dereferenced.
            sb.Append(ex.Message).Append(Environment.NewLine);
            sb.Append("==========").Append(Environment.NewLine);
            sb.Append(ex.ToString()).Append(Environment.NewLine);
            sb.Append("==========").Append(Environment.NewLine);
            Thread.CurrentThread.CurrentCulture = prevCulture;
            Thread.CurrentThread.CurrentUICulture = prevCultureUI;
            return sb.ToString();
        }

        /// <summary>
        /// This writes a banner block of five separate Fatal events. It is skipped entirely when
        /// Fatal logging is disabled or logging was never initialised.
        /// </summary>
        public static void UnhandledException(Exception ex)
        {
            if (m_isInited && m_logger.IsFatalEnabled)
            {
                CultureInfo prevCulture = Thread.CurrentThread.CurrentCulture;
                CultureInfo prevCultureUI = Thread.CurrentThread.CurrentUICulture;
                // The same culture switch as in CreateExceptionMessage, but it covers the logging
                // calls themselves, so the exception's ToString() is rendered under en-US.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");
                Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("en-US");
                m_logger.Fatal("!!! !!! !!! UNHANDLED EXCEPTION !!! !!! !!!");
                m_logger.Fatal("===========================================" + Environment.NewLine);
                m_logger.Fatal(ex + Environment.NewLine);
                m_logger.Fatal("===========================================");
                m_logger.Fatal("!!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!!");
                Thread.CurrentThread.CurrentCulture = prevCulture;
                Thread.CurrentThread.CurrentUICulture = prevCultureUI;
            }
        }

        #endregion // Message and exception logging

        #region Properties

        public static bool IsConsoleAllocated
        {
            get
            {
                return m_isConsoleAllocated;
            }
        }

        #endregion // Properties
    }
}
