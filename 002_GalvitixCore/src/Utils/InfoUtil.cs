/*
 * Builds multi-line diagnostic text for logging. StartInfo reports the assembly, directories,
 * command line and log configuration. CrashInfo adds process memory figures, OS and CLR versions,
 * CPU and video controller lists, and web-service sign-in state. Both fill fixed templates with
 * string.Format and read every value fresh on each property access.
 */
#region Using Directives

using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

using Galvitix.Core.Utils.SystemInformation;
using Galvitix.Core.Web;
using Galvitix.Core.Web.WebService;

#endregion

namespace Galvitix.Core.Utils
{
    public static class InfoUtil
    {
        /// <summary>
        /// The placeholders are positional and out of order: ShadowCopyFiles uses {12}, matching
        /// its place as the last argument in StartInfo. Any literal brace added to this text would
        /// need doubling, or string.Format throws.
        /// </summary>
        private const string START_INFO = @"

************************************************
**                                            **
**          Application Launched              **
**                                            **
************************************************

:: :::: :::::: :::::::: :::::::::: :::::::::::: :::::::::::::: :::::::::::::::: :::::::::::::::::: ::::::::::::::::::::
::
::  Application Information:
::
::    ExecutingAssembly='{0}';
::    ExecutingAssemblyVersion='{1}';
::    ExecutingAssemblyLocation='{2}';
::    ApplicationBase='{3}';
::    CurrentDirectory='{4}';
::    ShadowCopyFiles='{12}';
::    Arguments='{5}';
::
:: :::: :::::: :::::::: :::::::::: :::::::::::: :::::::::::::: :::::::::::::::: :::::::::::::::::: ::::::::::::::::::::
::
::  Application Configuration:
::
::    ConsoleLogLevel='{6}';
::    FileLogLevel='{7}';
::    LogFile='{8}';
::    MaximumFileSize='{9}';
::    MaxSizeRollBackups='{10}';
::    Language='{11}';
::
:: :::: :::::: :::::::: :::::::::: :::::::::::: :::::::::::::: :::::::::::::::: :::::::::::::::::: ::::::::::::::::::::
";

        /// <summary>
        /// Expects 32 arguments, {0} to {31}. Arguments uses {26}, which is the command line passed
        /// after the configuration values. An index beyond the argument count makes string.Format
        /// throw FormatException.
        /// </summary>
        private const string CRASH_INFO = @"

:: :::: :::::: :::::::: :::::::::: :::::::::::: :::::::::::::: :::::::::::::::: :::::::::::::::::: ::::::::::::::::::::
::
::  Current System Diagnostics:
::
::    ProcessId='{0}'; ProcessName='{1}'; Threads='{2}'; StartTime='{3}';
::    PagedMemorySize='{4}'; PagedSystemMemorySize='{5}'; VirtualMemorySize='{6}';
::    NonpagedSystemMemorySize='{7}'; PrivateMemorySize='{8}'; 
::
:: :::: :::::: :::::::: :::::::::: :::::::::::: :::::::::::::: :::::::::::::::: :::::::::::::::::: ::::::::::::::::::::
::
::  System Information:
::
::    OsVersion='{9}'; ClrVersion='{10}';
::    CpuCount='{11}'; Cpus:{12}
::    VideoControllersCount='{13}'; VideoControllers:{14}
::
:: :::: :::::: :::::::: :::::::::: :::::::::::: :::::::::::::: :::::::::::::::: :::::::::::::::::: ::::::::::::::::::::
::
::  Application Information:
::
::    ExecutingAssembly='{15}'; ExecutingAssemblyVersion='{16}';
::    ExecutingAssemblyLocation='{17}';
::    ApplicationBase='{18}';
::    CurrentDirectory='{19}';
::    Arguments='{26}';
::
:: :::: :::::: :::::::: :::::::::: :::::::::::: :::::::::::::: :::::::::::::::: :::::::::::::::::: ::::::::::::::::::::
::
::  Application Configuration:
::
::    ConsoleLogLevel='{20}'; FileLogLevel='{21}'; LogFile='{22}';
::    MaximumFileSize='{23}'; MaxSizeRollBackups='{24}'; Language='{25}';
::
:: :::: :::::: :::::::: :::::::::: :::::::::::: :::::::::::::: :::::::::::::::: :::::::::::::::::: ::::::::::::::::::::
::
::  WebService:
::
::    ServerUrl='{27}'
::    IsSignedIn='{28}';
::    SignedInUserId='{29}';
::    SignedInUserName='{30}';
::    InternetUtil.IsConnected='{31}';
::
:: :::: :::::: :::::::: :::::::::: :::::::::::: :::::::::::::: :::::::::::::::: :::::::::::::::::: ::::::::::::::::::::
";

        /// <summary>
        /// Templates for one line per device. Each entry is preceded by a line break, so the lists
        /// start under the Cpus: and VideoControllers: headings.
        /// </summary>
        private const string CPU = "::      DeviceId='{0}'; Name='{1}'; CurrentClockSpeed='{2}';";

        private const string VIDEO_CONTROLLER = "::      Name='{0}'; AdapterRam='{1}'; VideoModeDescription='{2}'; CurrentRefreshRate='{3}';";

        public static string CrashInfo
        {
            get
            {
                // Process metrics come from a new Process snapshot on each call. "n0" formats with
                // group separators and no decimals in the current culture, so 1234567 becomes
                // "1,234,567" under en-US.
                Process process = Process.GetCurrentProcess();

                StringBuilder sbCPU = new StringBuilder();
                StringBuilder sbVC = new StringBuilder();

                // Each CPU becomes one line: two CPUs give a line break, a CPU line, another line
                // break and a second line, all placed after "Cpus:".
                foreach (Cpu cpu in SystemInfo.Cpus)
                {
                    sbCPU.AppendLine();
                    sbCPU.Append(string.Format(CPU, cpu.DeviceId, cpu.Name, cpu.CurrentClockSpeed.ToString("n0")));
                }

                foreach (VideoController videoController in SystemInfo.VideoControllers)
                {
                    sbVC.AppendLine();
                    sbVC.Append(string.Format(VIDEO_CONTROLLER, videoController.Name, videoController.AdapterRam.ToString("n0"), videoController.VideoModeDescription, videoController.CurrentRefreshRate));
                }
                // The argument groups follow the template: 0–8 process, 9–14 system and device
                // lists, 15–26 assembly, directories, configuration and command line, 27–31 web
                // service and connectivity. The StringBuilders are formatted through their
                // ToString.
                return string.Format(CRASH_INFO,
                    process.Id, process.ProcessName, process.Threads.Count.ToString("n0"), process.StartTime, process.PagedMemorySize64.ToString("n0"), process.PagedSystemMemorySize64.ToString("n0"), process.VirtualMemorySize64.ToString("n0"), process.NonpagedSystemMemorySize64.ToString("n0"), process.PrivateMemorySize64.ToString("n0"),
                    SystemInfo.OsVersion, SystemInfo.ClrVersion, SystemInfo.Cpus.Count, sbCPU, SystemInfo.VideoControllers.Count, sbVC,
                    Assembly.GetExecutingAssembly().FullName, Assembly.GetExecutingAssembly().GetName().Version, Assembly.GetExecutingAssembly().Location, AppDomain.CurrentDomain.SetupInformation.ApplicationBase, Directory.GetCurrentDirectory(), ConfigHelper.ConsoleLogLevel, ConfigHelper.FileLogLevel, ConfigHelper.LogFile, ConfigHelper.MaximumFileSize, ConfigHelper.MaxSizeRollBackups, ConfigHelper.Language, Environment.CommandLine,
                    WebServiceStatus.WebServiceURL, WebServiceStatus.IsSignedIn, WebServiceStatus.SignedInUserId, WebServiceStatus.SignedInUserName, InternetUtil.IsConnected
                    );
            }
        }

        public static string StartInfo
        {
            get
            {
                // Arguments 0–5 cover the assembly, directories and command line, 6–11 the log and
                // language configuration, and 12 ShadowCopyFiles, which the template shows before
                // Arguments.
                return string.Format(START_INFO,
                    Assembly.GetExecutingAssembly().FullName, Assembly.GetExecutingAssembly().GetName().Version, Assembly.GetExecutingAssembly().Location, AppDomain.CurrentDomain.SetupInformation.ApplicationBase, Directory.GetCurrentDirectory(), Environment.CommandLine, ConfigHelper.ConsoleLogLevel, ConfigHelper.FileLogLevel, ConfigHelper.LogFile, ConfigHelper.MaximumFileSize, ConfigHelper.MaxSizeRollBackups, ConfigHelper.Language, AppDomain.CurrentDomain.SetupInformation.ShadowCopyFiles
                    );
            }
        }
    }
}
