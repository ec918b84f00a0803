/*
 * Keeps one application-wide settings object, loaded by an XML serializer bound to the settings
 * file, and exposes its four sections through static properties. The static constructor loads the
 * data the first time the class is touched, so Load, Save, Reset and the accessors all work on
 * loaded data. An instance only gives the serialized shape, and its constructor gives each section
 * a fresh default.
 */
using Galvitix.Core.Collections;
using Galvitix.Core.Utils;
using Galvitix.Core.Logging;
using Galvitix.Core.Serialization;

namespace Galvitix.Core.Settings.App
{
	public class AppSettings
	{
		/// <summary>
		/// Owns the single live copy in Data, and every static accessor reads and writes through
		/// it.
		/// </summary>
		private static readonly ISerializer<AppSettings> m_serializer = new XmlSerializer<AppSettings>(FileUtil.AppSettingsFile);

		static AppSettings()
		{
			m_serializer.Load();
		}

		public SearchSettings SearchSettings { get; set; }
		public PreviewSettings PreviewSettings { get; set; }
		public GeneralSettings GeneralSettings { get; set; }
		public ProvidersSettings ProvidersSettings { get; set; }

		public AppSettings()
		{
			SearchSettings = new SearchSettings();
			PreviewSettings = new PreviewSettings();
			GeneralSettings = new GeneralSettings();
			ProvidersSettings = new ProvidersSettings();
		}

		/// <summary>
		/// Calls the static constructor of this class, making the settings being loaded
		/// </summary>
		public static void Load() { }

		/// <summary>
		/// Saves the settings
		/// </summary>
		public static void Save()
		{
			m_serializer.Save();
		}

		/// <summary>
		/// Clears the current settings, and sets it back to its default settings
		/// </summary>
		public static void Reset()
		{
			m_serializer.Reset();
		}

		public static GeneralSettings General { get { return m_serializer.Data.GeneralSettings; } }
		/// <summary>
		/// Search and Preview can be replaced as a whole, while General and Providers can only be
		/// read and changed in place.
		/// </summary>
		public static SearchSettings Search { get { return m_serializer.Data.SearchSettings; } set { m_serializer.Data.SearchSettings = value; } }
		public static PreviewSettings Preview { get { return m_serializer.Data.PreviewSettings; } set { m_serializer.Data.PreviewSettings = value; } }
		public static ProvidersSettings Providers { get { return m_serializer.Data.ProvidersSettings; } }
	}
}
