/*
 * Reads application settings from the executable's appSettings through typed accessors for
 * language, log file, log levels, maximum log file size and backup count. Every accessor goes
 * through GetValue, which writes the default back to the config file when a key is missing, so the
 * first read of a setting creates it. Integer and log-level values are parsed, and a failure is
 * logged and answered with the default. The log file path may hold a special folder name between
 * colons, which is replaced by that folder's path, and a path set in code takes priority over the
 * config value.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Text.RegularExpressions;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Logging;

namespace Galvitix.Core.Utils
{
    public static class ConfigHelper
    {
        #region Constants

        private const string CONFIG_ENTRY_LOG_FILE = "LogFile";
        private const string CONFIG_ENTRY_LANGUAGE = "Language";
        private const string CONFIG_ENTRY_MAX_FILE_SIZE = "MaxLogFileSize";
        private const string CONFIG_ENTRY_FILE_LOG_LEVEL = "FileLogLevel";
        private const string CONFIG_ENTRY_CONSOLE_LOG_LEVEL = "ConsoleLogLevel";
        private const string CONFIG_ENTRY_MAX_SIZE_ROLL_BACKUPS = "MaxBackupFiles";

        private const string DEFAULT_LANGUAGE_VALUE = "en";
        private const string DEFAULT_MAX_FILE_SIZE = "500KB";
        private const string DEFAULT_FILE_LOG_LEVEL = "INFO";
        private const string DEFAULT_CONSOLE_LOG_LEVEL = "OFF";
        private const string DEFAULT_MAX_SIZE_ROLL_BACKUPS = "10";
        #endregion

        #region Members

        /// <summary>
        /// Set once from FileUtil in the static constructor; serves as the config default and as
        /// the fallback when a special folder has no path.
        /// </summary>
        private static readonly String m_defaultLogFile;
        /// <summary>
        /// Set through the LogFile setter; when null, empty or whitespace, the config value is used
        /// instead.
        /// </summary>
        private static String m_logFile;
        /// <summary>
        /// Opened once; SetValue writes through this object and saves it, while reads go through
        /// ConfigurationSettings.AppSettings.
        /// </summary>
        private static readonly Configuration m_config;

        #endregion

        #region Static constructor

        static ConfigHelper()
        {
            m_config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            m_defaultLogFile = FileUtil.GalvitixExeLogFile;
        }
        #endregion

        #region Helper methods

        internal static String Language
        {
            get
            {
                return GetValue(CONFIG_ENTRY_LANGUAGE, DEFAULT_LANGUAGE_VALUE);
            }
        }

        internal static LogLevel FileLogLevel
        {
            get
            {
                return GetLogLevelValue(CONFIG_ENTRY_FILE_LOG_LEVEL, DEFAULT_FILE_LOG_LEVEL);
            }
        }

        internal static LogLevel ConsoleLogLevel
        {
            get
            {
                return GetLogLevelValue(CONFIG_ENTRY_CONSOLE_LOG_LEVEL, DEFAULT_CONSOLE_LOG_LEVEL);
            }
        }

        public static String LogFile
        {
            internal get
            {
                String logFile = StringUtil.IsWhitespaceOrNullOrBlank(m_logFile)
                                     ? GetValue(CONFIG_ENTRY_LOG_FILE, m_defaultLogFile)
                                     : m_logFile;

                try
                {
                    // Example: ":ApplicationData:\logs\app.log" captures "ApplicationData", which
                    // is parsed case-insensitively into Environment.SpecialFolder, and the
                    // ":ApplicationData:" token is replaced by that folder's path.
                    Regex regex = new Regex(":(?<specialFolder>[^:]*):");
                    MatchCollection collection = regex.Matches(logFile);

                    if (collection.Count > 0)
                    {
                        Environment.SpecialFolder folder =
                            (Environment.SpecialFolder)
                            Enum.Parse(typeof(Environment.SpecialFolder), collection[0].Groups["specialFolder"].Value, true);

                        String folderPath = Environment.GetFolderPath(folder);
                        // The folder comes from the first match only, but Regex.Replace swaps
                        // every match for that same path.
                        logFile = StringUtil.IsWhitespaceOrNullOrBlank(folderPath)
                                      ? m_defaultLogFile
                                      : Regex.Replace(logFile, regex.ToString(), folderPath);
                    }
                }
                catch
                {
                }

                // An unknown folder name makes Enum.Parse throw, and the empty catch then returns
                // the path unchanged with its colons.
                return logFile;
            }
            set
            {
                m_logFile = value;
            }
        }

        internal static String MaximumFileSize
        {
            get
            {
                return GetValue(CONFIG_ENTRY_MAX_FILE_SIZE, DEFAULT_MAX_FILE_SIZE);
            }
        }

        internal static Int32 MaxSizeRollBackups
        {
            get
            {
                return GetIntValue(CONFIG_ENTRY_MAX_SIZE_ROLL_BACKUPS, DEFAULT_MAX_SIZE_ROLL_BACKUPS);
            }
        }

        #region GetValue

        private static Int32 GetIntValue(String key, String defaultValue)
        {
            String value = GetValue(key, defaultValue);
            try
            {
                // Example: "ten" for MaxBackupFiles logs an error and yields 10 from the default.
                return Int32.Parse(value);
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(String.Format("Exception caught while trying to convert '{0}' value '{1}' to int. Will default to '{2}'", key, value, defaultValue), ex);
                }
                // The default must be a valid integer, because a failure here is not caught inside
                // this method.
                return Int32.Parse(defaultValue);
            }       
        }

        private static LogLevel GetLogLevelValue(String key, String defaultValue)
        {
            String value = GetValue(key, defaultValue);
            try
            {
                // Parsed case-insensitively, so "info" and "INFO" both match.
                return (LogLevel)Enum.Parse(typeof(LogLevel), value, true);
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(String.Format("Exception caught while trying to convert '{0}' value '{1}' to LogLevel. Will default to '{2}'", key, value, defaultValue), ex);
                }
                return (LogLevel)Enum.Parse(typeof(LogLevel), defaultValue, true);
            }
        }

        private static String GetValue(String key, String defaultValue)
        {
            String value = GetValue(key);

            // Only null counts as missing; an empty string is returned as it is.
            if (value == null)
            {
                if (Log.Warn())
                {
                    Log.Warn("Failed getting '{0}' value from config - return value was null. Will default to '{1}' and create default value in config file", key, defaultValue);
                }
                // Saves the default so later reads find it in the config file.
                SetValue(key, defaultValue);
                return defaultValue;
            }
            return value;
        }

        public static String GetValue(String key)
        {
            try
            {
                // A missing key yields null, which the two-argument overload treats as absent.
                return ConfigurationSettings.AppSettings[key];
            }
            catch (Exception ex)
            {
                if (Log.Warn())
                {
                    Log.Warn(String.Format("Failed getting '{0}' value from config file. Returning null", key), ex);
                }
                return null;
            } 
        }
        #endregion

        #region SetValue
        public static void SetValue(String key, String value)
        {
            try
            {
                // Presence is checked in ConfigurationManager.AppSettings while the change goes to
                // m_config; RefreshSection makes the next read see the saved value.
                if (ConfigurationManager.AppSettings.AllKeys.Contains(key))
                {
                    m_config.AppSettings.Settings[key].Value = value;
                    m_config.Save(ConfigurationSaveMode.Modified);
                    ConfigurationManager.RefreshSection("appSettings");
                }
                else
                {
                    m_config.AppSettings.Settings.Add(key, value);
                    m_config.Save(ConfigurationSaveMode.Modified);
                    ConfigurationManager.RefreshSection("appSettings");
                }                
            }
            catch (Exception ex)
            {
            	// Failures are only logged, so GetValue still returns a default it couldn't save.
            	if(Log.Error())
            	{          		
					Log.Error(String.Format("Failed creating key '{0}' with value '{1}' in config file", key, value), ex);
            	}
            }
        }

        #endregion
        #endregion
    }
}
