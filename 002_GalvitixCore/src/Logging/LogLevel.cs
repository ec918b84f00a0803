namespace Galvitix.Core.Logging
{
    /// <summary>
    /// The logging levels that can be set in the configuration, in ascending order of severity.
    /// The names are parsed case-insensitively from the config values (e.g. "INFO", "OFF").
    /// </summary>
    internal enum LogLevel
    {
        Verbose,
        Trace,
        Debug,
        Info,
        Notice,
        Warn,
        Error,
        Fatal,
        Off
    }
}
