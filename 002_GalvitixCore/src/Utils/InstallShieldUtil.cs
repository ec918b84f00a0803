namespace Galvitix.Core.Utils
{
    using System.Diagnostics;

    internal static class InstallShieldUtil
    {
        /// <summary>
        /// Runs the setup and waits for it to end.
        /// </summary>
        /// <returns>The setup's exit code, 0 when it succeeded</returns>
        public static int RunSetup(string setupExe, InstallShieldSetupParams setupParams)
        {
            using (Process process = Process.Start(new ProcessStartInfo(setupExe, setupParams.Arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
