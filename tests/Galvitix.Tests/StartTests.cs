/*
 * Checks start-up: how ArgumentParser reads the command line, how the bootstrapper writes the
 * launcher from its embedded resource, how the launcher runs an application in a shadow-copied
 * domain with a given config and arguments, and how the crash reporter sends a log through the
 * configured proxy and restarts a program. The launcher and reporter tests compile PROGRAM at run
 * time into a fresh temporary folder. The program records what it saw in ran.txt, and the test
 * reads that file back. The reporter reaches the fixture's server only through the proxy that the
 * test writes into the settings.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Galvitix.Core.Utils;
using Microsoft.CSharp;
using Xunit;

namespace Galvitix.Tests
{
    /// <summary>
    /// The start: the arguments, the bootstrapper with its launcher, and the crash reporter.
    /// </summary>
    [Collection("stand-in")]
    public class StartTests
    {
        /// <summary>
        /// The embedded resource holding the launcher, written to disk before the launcher test
        /// starts it.
        /// </summary>
        private const string LAUNCHER_RESOURCE_NAME = "Galvitix.Resources.Plusimage.exe";

        /// <summary>
        /// A program that writes its arguments, whether it is shadow-copied, a setting of its
        /// config and where it runs from to ran.txt beside itself, and returns 7.
        /// </summary>
        private const string PROGRAM = @"
using System;
using System.Configuration;
using System.IO;
static class Program
{
    static int Main(string[] args)
    {
        File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, ""ran.txt""), new[] {
            string.Join("" "", args), AppDomain.CurrentDomain.SetupInformation.ShadowCopyFiles ?? """",
            ConfigurationManager.AppSettings[""greeting""] ?? """", typeof(Program).Assembly.Location });
        return 7;
    }
}";

        private readonly StandInFixture m_standIn;

        public StartTests(StandInFixture standIn)
        {
            m_standIn = standIn;
        }

        private static string NewFolder()
        {
            // A GUID in the name keeps each run's folder apart from every other.
            string folder = Path.Combine(Path.GetTempPath(), "galvitix-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The small program, built into the folder
        /// </summary>
        private static string BuildProgram(string folder)
        {
            // System.Configuration.dll is referenced for ConfigurationManager, and
            // GenerateExecutable produces an exe with an entry point that the launcher and the
            // reporter can run.
            var parameters = new CompilerParameters(new[] { "System.dll", "System.Configuration.dll" }, Path.Combine(folder, "Program.exe")) { GenerateExecutable = true };
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, PROGRAM);
            // Any compiler error fails the test here, before a missing exe could make a later step
            // fail in a confusing way.
            Assert.Empty(results.Errors);
            return results.PathToAssembly;
        }

        [Fact]
        public void TheArgumentsSetTheirOptionsAndAnythingElseAsksForHelp()
        {
            // Each option turns on a flag, and a value follows the option's first colon.
            var parser = new ArgumentParser(new[] { "-local", "-username:ann", "-password:a:b:c", "-update", "-startup", "-debug", "-launcher", "-docked:TRUE" });

            Assert.True(parser.IsLocal && parser.Update && parser.IsStartUp && parser.IsDebug && parser.IsLauncher);
            Assert.Equal("ann", parser.UserName);
            // Only the first colon separates the name from the value, so the password keeps its
            // own colons.
            Assert.Equal("a:b:c", parser.Password);
            // The docked value is read without regard to case.
            Assert.True(parser.IsDocked);
            Assert.False(parser.ShowHelp);

            Assert.False(new ArgumentParser(new[] { "-docked:false" }).IsDocked);
            // A docked value that is neither true nor false, or no docked option at all, leaves
            // IsDocked null.
            Assert.Null(new ArgumentParser(new[] { "-docked:maybe" }).IsDocked);
            Assert.Null(new ArgumentParser(new[] { "-launcher" }).IsDocked);
            // An option that needs a value but has none gives null.
            Assert.Null(new ArgumentParser(new[] { "-username" }).UserName);
            // Any unknown option asks for help, and so does an empty command line.
            Assert.True(new ArgumentParser(new[] { "-launcher", "-fast" }).ShowHelp);
            Assert.True(new ArgumentParser(new string[0]).ShowHelp);
        }

        [Fact]
        public void TheBootstrapperWritesTheLauncherFromItsResource()
        {
            string launcher = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Plusimage\\Launcher\\Plusimage.exe");
            // Deleting the file first makes the assertion prove that this run wrote the launcher.
            File.Delete(launcher);
            try
            {
                new Bootstrapper(string.Empty).Run(false);
            }
            catch (Exception)
            {
                // Starting it may fail here; GalvitixMain then runs the application itself.
            }

            // GetAssemblyName reads the name from the file's metadata, confirming that the written
            // bytes are the launcher assembly.
            Assert.Equal("Plusimage.Launcher", AssemblyName.GetAssemblyName(launcher).Name);
        }

        [Fact]
        public void TheLauncherRunsTheApplicationShadowCopiedWithItsConfigAndArguments()
        {
            string folder = NewFolder();
            string program = BuildProgram(folder);
            string config = Path.Combine(folder, "Program.exe.config");
            // The greeting setting lets the program show that the launcher applied this config
            // file.
            File.WriteAllText(config, "<configuration><appSettings><add key=\"greeting\" value=\"hello\" /></appSettings></configuration>");
            string cachePath = Path.Combine(folder, "ShadowCopy");
            string launcher = Path.Combine(folder, "Plusimage.exe");
            ResourceUtil.WriteResourceToFile(LAUNCHER_RESOURCE_NAME, launcher);

            // As the bootstrapper's debug run starts it
            int result = AppDomain.CreateDomain("Plusimage").ExecuteAssembly(launcher, new[]
            {
                string.Format("-assembly:\"{0}\"", program), string.Format("-config:\"{0}\"", config),
                string.Format("-cachePath:\"{0}\"", cachePath), "-args:\"-update -launcher -docked:true\""
            });

            string[] ran = File.ReadAllLines(Path.Combine(folder, "ran.txt"));
            // The launcher passes the program's exit code of 7 back as its own.
            Assert.Equal(7, result);
            Assert.Equal("-update -launcher -docked:true", ran[0]);
            // The program's domain reports ShadowCopyFiles as true, and its assembly location
            // under cachePath shows it ran from the shadow copy.
            Assert.Equal("true", ran[1]);
            Assert.Equal("hello", ran[2]);
            Assert.StartsWith(cachePath, ran[3]);
        }

        /// <summary>
        /// The reporter finds the proxy in the settings under the local application data, which
        /// Mono places by XDG_DATA_HOME: the test points it at a folder of its own.
        /// </summary>
        [Fact]
        public void TheCrashReporterSendsTheLogAndRestartsTheProgramOnceItHasEnded()
        {
            string folder = NewFolder();
            // The settings sit where the reporter looks for them, with the proxy port set to the
            // fixture server's port so that the report reaches it.
            Directory.CreateDirectory(Path.Combine(folder, "Dalmevo", "Settings"));
            File.WriteAllText(Path.Combine(folder, "Dalmevo", "Settings", "Dalmevo.AppSettings"),
                "<AppSettings><GeneralSettings><UseProxyServer>true</UseProxyServer><ProxyAddress>127.0.0.1</ProxyAddress>" +
                "<ProxyPort>" + m_standIn.Server.Port + "</ProxyPort></GeneralSettings></AppSettings>");
            // Set before the reporter starts, so the child process inherits it.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            ConfigHelper.LogFile = Path.Combine(folder, "Plusimage.log");
            File.WriteAllText(ConfigHelper.LogFile, "the log before the crash");
            string program = BuildProgram(folder);
            string reporterFile = Path.Combine(folder, "Dalmevo.CrashReporter.exe");
            Galvitix.Core.Utils.ResourceUtil.WriteResourceToFile("Galvitix.Core.Resources.Dalmevo.CrashReporter.exe", reporterFile);

            // With the arguments CrashUtil gives it (CrashUtil itself loads WPF dialogs)
            using (Process crashed = Process.Start("sleep", "1"))
            using (Process reporter = Process.Start(new ProcessStartInfo(reporterFile, string.Format(
                "-subject:\"User Sent Log File. IP: Unknown\" -attachment:\"{0}\" -restart:\"{1}\" -pid:{2}", ConfigHelper.LogFile, program, crashed.Id)) { UseShellExecute = false }))
            {
                // The reporter must end within 30 seconds, and only after the process named by
                // -pid has exited.
                Assert.True(reporter.WaitForExit(30000));
                Assert.True(crashed.HasExited);
            }

            // The server keeps each report, so the latest one must carry the subject and the log
            // file's text.
            Assert.Equal("User Sent Log File. IP: Unknown", m_standIn.Server.WebService.CrashReports.Last()["subject"]);
            Assert.Equal("the log before the crash", m_standIn.Server.WebService.CrashReports.Last()["log"]);
            // The restarted program may write ran.txt after the reporter has exited, so the test
            // polls every 100 ms for up to 30 seconds.
            for (int wait = 0; wait < 300 && !File.Exists(Path.Combine(folder, "ran.txt")); wait++)
            {
                Thread.Sleep(100);
            }
            Assert.True(File.Exists(Path.Combine(folder, "ran.txt")));
        }
    }
}
