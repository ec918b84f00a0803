/*
 * An immutable record of one processor's name, device id and current clock speed, set only through
 * the constructor.
 */
#region Using Directives

#region .NET
using System.Management;
#endregion

using Galvitix.Core.Logging;

#endregion
namespace Galvitix.Core.Utils.SystemInformation
{
	class Cpu
	{
		private readonly string m_name;
		private readonly string m_deviceId;
		private readonly int m_currentClockSpeed;

		/// <summary>
		/// Leaves Name and DeviceId null and CurrentClockSpeed at 0.
		/// </summary>
		public Cpu()
		{
		}

		public Cpu(string name, string deviceId, int currentClockSpeed)
		{
			m_name = name;
			m_deviceId = deviceId;
			m_currentClockSpeed = currentClockSpeed;
		}

		public string Name
		{
			get
			{
				return m_name;
			}
		}

		public string DeviceId
		{
			get
			{
				return m_deviceId;
			}
		}

		public int CurrentClockSpeed
		{
			get
			{
				return m_currentClockSpeed;
			}
		}
	}
}
