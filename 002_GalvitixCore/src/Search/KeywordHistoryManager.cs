/*
 * Keeps a most-recent-first list of up to 20 search keywords, read from the keyword history file
 * by Load and written back by Shutdown. Load has to run before the other members, because
 * m_keywords stays null until then.
 */
#region Using Directives

#region .NET
using System;
using System.Collections.ObjectModel;
using System.Security.AccessControl;

using System.Security.Principal;
using System.Windows;
#endregion

using Galvitix.Core.Utils;
using Galvitix.Core.Serialization;

#endregion

namespace Galvitix.Core.Search
{
	static class KeywordHistoryManager
	{
		#region Consts
		private const int MAX_KEYWORDS = 20;
		#endregion

		#region Statics

		private static ObservableCollection<Keyword> m_keywords;

		public static event Action<Keyword> CollectionChanged;
		#endregion

		#region Public Methods
		public static void Load()
		{
			XmlSerializer<ObservableCollection<Keyword>> serializer = new XmlSerializer<ObservableCollection<Keyword>>(FileUtil.KeywordHistoryFile);
			serializer.Load();
			m_keywords = serializer.Data;
		}

		public static void Shutdown()
		{
			XmlSerializer<ObservableCollection<Keyword>> XmlSerializer = new XmlSerializer<ObservableCollection<Keyword>>(FileUtil.KeywordHistoryFile);
			XmlSerializer.Data = m_keywords;
			XmlSerializer.Save();
		}
		#endregion

		#region Public Properties

		public static ObservableCollection<Keyword> Keywords
		{
			get
			{
				return m_keywords;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// A repeated keyword moves to the front and the count stays the same; a new keyword at the
		/// limit drops the last, oldest entry. Example: with 20 stored, adding a new keyword
		/// removes index 19 and then inserts at 0, leaving 20. Whether a keyword counts as repeated
		/// depends on Keyword's own equality.
		/// </summary>
		public static void AddKeyword(string keyword)
		{
			Keyword key = new Keyword();
			key.Name = keyword;
			if (m_keywords.Contains(key))
			{
				m_keywords.Remove(key);
			}
			else if (m_keywords.Count >= MAX_KEYWORDS)
			{
				m_keywords.RemoveAt(m_keywords.Count - 1);
			}

			m_keywords.Insert(0, key);

			// Exactly one entry, the one at index 0, ends with IsFirst set.
			foreach (Keyword key1 in KeywordHistoryManager.m_keywords)
			{
				key1.IsFirst = false;
			}

			KeywordHistoryManager.m_keywords[0].IsFirst = true;
			if (CollectionChanged != null)
				CollectionChanged(key);
		}

		/// <summary>
		/// Raises no CollectionChanged event of this class, unlike AddKeyword.
		/// </summary>
		public static void Clear()
		{
			m_keywords.Clear();
		}
		#endregion
	}
}
