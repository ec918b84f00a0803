/*
 * Builds the two log4net appenders the application writes to: a size-rolling log file and a
 * colored console, both configured from values read through ConfigHelper. They share one line
 * layout. Each maps the configured LogLevel to a log4net Level through the dictionary filled in
 * the constructor, falling back to Off when the level is not mapped. Each property builds,
 * configures and activates a new appender on every read.
 */
using Galvitix.Core.Utils;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using System.Collections.Generic;
using System.Linq;

namespace Galvitix.Core.Logging {
	internal class LogConfiguration {
		/// <summary>
		/// Line shape: the date as day/month/year with milliseconds, the level left-aligned and
		/// padded to seven characters, the thread name in brackets, then the message and a newline.
		/// </summary>
		private const string PATTERN_LAYOUT = "%date{dd/MM/yyyy HH:mm:ss.fff} %-7level [%thread] %message%newline";
		/// <summary>
		/// No color flags set; used as the background for every level except Fatal and Notice.
		/// </summary>
		private const ColoredConsoleAppender.Colors BLACK = 0;
		/// <summary>
		/// Filled in the constructor with one entry per LogLevel member listed there. A LogLevel
		/// missing from it makes the appender fall back to its Off default, which silences that
		/// appender.
		/// </summary>
		private readonly Dictionary<LogLevel, Level> m_levelsDictionary;

		private readonly Level DefaultConsoleLogLevel = Level.Off;
		private readonly Level DefaultLogFileLogLevel = Level.Off;

		/// <summary>
		/// Every read returns a new, already activated appender, so callers should read it once and
		/// keep that instance. Reading twice yields two appenders writing to the same file.
		/// </summary>
		public RollingFileAppender RollingFileAppender {
			get {
				return GetRollingFileAppender();
			}
		}

		public ColoredConsoleAppender ColoredConsoleAppender {
			get {
				return GetColoredConsoleAppender();
			}
		}

		public LogConfiguration() {
			m_levelsDictionary = new Dictionary<LogLevel, Level>();
			m_levelsDictionary.Add(LogLevel.Verbose, Level.Verbose);
			m_levelsDictionary.Add(LogLevel.Trace, Level.Trace);
			m_levelsDictionary.Add(LogLevel.Debug, Level.Debug);
			m_levelsDictionary.Add(LogLevel.Info, Level.Info);
			m_levelsDictionary.Add(LogLevel.Notice, Level.Notice);
			m_levelsDictionary.Add(LogLevel.Warn, Level.Warn);
			m_levelsDictionary.Add(LogLevel.Error, Level.Error);
			m_levelsDictionary.Add(LogLevel.Fatal, Level.Fatal);
			m_levelsDictionary.Add(LogLevel.Off, Level.Off);
		}

		private RollingFileAppender GetRollingFileAppender() {
			RollingFileAppender rollingFileAppender = new RollingFileAppender();
			rollingFileAppender.Name = "RollingFileAppender";
			rollingFileAppender.Layout = new PatternLayout(PATTERN_LAYOUT);
			rollingFileAppender.AppendToFile = true;
			// Rolls by size only. Because StaticLogFileName is true, the active file keeps the
			// configured name. Once MaximumFileSize is reached it is rolled over, and up to
			// MaxSizeRollBackups older files are kept.
			rollingFileAppender.RollingStyle = RollingFileAppender.RollingMode.Size;
			rollingFileAppender.StaticLogFileName = true;
			LogLevel logLevel = ConfigHelper.FileLogLevel;
			if (m_levelsDictionary.Keys.Contains(logLevel)) rollingFileAppender.Threshold = m_levelsDictionary[logLevel];
			else rollingFileAppender.Threshold = DefaultLogFileLogLevel;
			rollingFileAppender.File = ConfigHelper.LogFile;
			rollingFileAppender.MaximumFileSize = ConfigHelper.MaximumFileSize;
			rollingFileAppender.MaxSizeRollBackups = ConfigHelper.MaxSizeRollBackups;
			// ActivateOptions must run after every property is set, because log4net applies the
			// settings only at this point.
			rollingFileAppender.ActivateOptions();
			return rollingFileAppender;
		}

		private ColoredConsoleAppender GetColoredConsoleAppender() {
			ColoredConsoleAppender coloredConsoleAppender = new ColoredConsoleAppender();
			coloredConsoleAppender.Name = "ColoredConsoleAppender";
			coloredConsoleAppender.Target = "Console.Out";
			coloredConsoleAppender.Layout = new PatternLayout(PATTERN_LAYOUT);
			// Fatal is bright white on red, Error bright red, Warn bright yellow, Notice bright
			// white on blue, Info bright white and Debug plain white. Trace and Verbose use only
			// the intensity flag.
			coloredConsoleAppender.AddMapping(NewColorMapping(Level.Fatal, ColoredConsoleAppender.Colors.HighIntensity | ColoredConsoleAppender.Colors.White, ColoredConsoleAppender.Colors.Red));
			coloredConsoleAppender.AddMapping(NewColorMapping(Level.Error, ColoredConsoleAppender.Colors.HighIntensity | ColoredConsoleAppender.Colors.Red, BLACK));
			coloredConsoleAppender.AddMapping(NewColorMapping(Level.Warn, ColoredConsoleAppender.Colors.HighIntensity | ColoredConsoleAppender.Colors.Yellow, BLACK));
			coloredConsoleAppender.AddMapping(NewColorMapping(Level.Notice, ColoredConsoleAppender.Colors.HighIntensity | ColoredConsoleAppender.Colors.White, ColoredConsoleAppender.Colors.Blue));
			coloredConsoleAppender.AddMapping(NewColorMapping(Level.Info, ColoredConsoleAppender.Colors.HighIntensity | ColoredConsoleAppender.Colors.White, BLACK));
			coloredConsoleAppender.AddMapping(NewColorMapping(Level.Debug, ColoredConsoleAppender.Colors.White, BLACK));
			coloredConsoleAppender.AddMapping(NewColorMapping(Level.Trace, ColoredConsoleAppender.Colors.HighIntensity, BLACK));
			coloredConsoleAppender.AddMapping(NewColorMapping(Level.Verbose, ColoredConsoleAppender.Colors.HighIntensity, BLACK));
			LogLevel logLevel = ConfigHelper.ConsoleLogLevel;
			if (m_levelsDictionary.Keys.Contains(logLevel)) coloredConsoleAppender.Threshold = m_levelsDictionary[logLevel];
			else coloredConsoleAppender.Threshold = DefaultConsoleLogLevel;
			coloredConsoleAppender.ActivateOptions();
			return coloredConsoleAppender;
		}

		private ColoredConsoleAppender.LevelColors NewColorMapping(Level level, ColoredConsoleAppender.Colors forecolor, ColoredConsoleAppender.Colors backcolor) {
			ColoredConsoleAppender.LevelColors levelColors = new ColoredConsoleAppender.LevelColors();
			levelColors.Level = level;
			levelColors.ForeColor = forecolor;
			levelColors.BackColor = backcolor;
			return levelColors;
		}
	}
}
