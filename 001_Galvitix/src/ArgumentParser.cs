/*
 * Turns command-line arguments of the form -name or -name:value into a table of options that typed
 * properties read. Each accepted name starts mapped to null, which means the option is absent. A
 * recognized argument stores its value, or an empty string when it has none. An empty argument
 * list, an argument the pattern does not match, or an unknown name sets an extra help entry
 * instead.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Galvitix
{
	internal class ArgumentParser
	{
		#region Constants

		private readonly string[] m_validOptions =
			new[] { "local", "username", "password", "update", "startup",  "debug", "launcher", "docked" };

		private readonly Hashtable m_options = new Hashtable();

		/// <summary>
		/// For -username:"bob" the option group is username and the value group is the quoted name,
		/// while -update leaves the value group empty.
		/// </summary>
		private readonly Regex m_regex = new Regex("-(?<option>[^:]*)(:(?<value>.*))?");

		#endregion

		#region Constructors

		public ArgumentParser(ICollection<string> args)
		{
			InitializeOptions();
			if (args == null || args.Count == 0)
				m_options["help"] = true;

			Parse(args);
		}

		#endregion

		#region Methods

		private void InitializeOptions()
		{
			foreach (string option in m_validOptions)
				m_options.Add(option.ToLower(), null);
		}

		private void Parse(IEnumerable<string> args)
		{
			foreach (var arg in args)
			{
				var m = m_regex.Match(arg);
				// Names are lower-cased on both sides, so -Debug matches debug, and surrounding
				// double quotes are stripped from the value.
				if (m.Success && m_options.ContainsKey(m.Groups["option"].Value.ToLower()))
					m_options[m.Groups["option"].Value.ToLower()] =
						m.Groups["value"].Value.TrimEnd(char.Parse("\"")).TrimStart(char.Parse("\""));
				else
					m_options["help"] = true;
			}
		}

		#endregion

		#region Properties

		public string UserName
		{
			get
			{
				string value = GetOption("username");
				return value == string.Empty ? null : value;
			}
		}

		public string Password
		{
			get
			{
				string value = GetOption("password");
				return value == string.Empty ? null : value;
			}
		}

		public bool IsLocal { get { return GetOption("local") != null; } }
		public bool IsStartUp { get { return GetOption("startup") != null; } }
		public bool Update { get { return GetOption("update") != null; } }
		public bool IsDebug { get { return GetOption("debug") != null; } }
		public bool IsLauncher { get { return GetOption("launcher") != null; } }

		public bool? IsDocked
		{
			get
			{
				string value = GetOption("docked");
				if (value == null)
					return null;
				bool isDocked;
				// -docked:true or -docked:false gives that value, while a bare -docked is stored
				// as empty, fails to parse and gives null.
				return bool.TryParse(value, out isDocked) ? isDocked : (bool?)null;
			}
		}

		public bool ShowHelp { get { return GetOption("help") != null; } }

		private string GetOption(string optionRequired)
		{
			return m_options[optionRequired.ToLower()] == null ? null : m_options[optionRequired.ToLower()].ToString();
		}

		#endregion
	}
}
