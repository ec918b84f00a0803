namespace Galvitix.Core.Utils
{
    using System.Text;

    /// <summary>
    /// The command line of an InstallShield setup: /s runs the setup silently, and the options
    /// inside /v"..." go on to the Windows Installer package.
    /// </summary>
    internal class InstallShieldSetupParams
    {
        public bool IsSilent { get; set; }

        /// <summary>
        /// The file the Windows Installer writes its verbose log to, none when null.
        /// </summary>
        public string LogFile { get; set; }

        public string Arguments
        {
            get
            {
                var msiArguments = new StringBuilder();
                if (IsSilent)
                {
                    msiArguments.Append("/qn ");
                }
                if (!StringUtil.IsWhitespaceOrNullOrBlank(LogFile))
                {
                    msiArguments.AppendFormat("/l*v \\\"{0}\\\"", LogFile);
                }

                string arguments = IsSilent ? "/s " : string.Empty;
                if (msiArguments.Length > 0)
                {
                    arguments += string.Format("/v\"{0}\"", msiArguments.ToString().Trim());
                }
                return arguments.Trim();
            }
        }
    }
}
