/*
 * Launches an external crash reporter, optionally after asking the user, to send the log file,
 * restart the application, or both. When prompting, ReportCrash hands itself to GuiDispatcherUtil
 * and shows a dialog in which Cancel means no report and the embedded control tells whether to
 * restart. It then extracts the reporter executable from embedded resources to
 * FileUtil.CrashReporterExe and starts it. The arguments carry a subject with IP and signed-in
 * user, the copied log file, the restart target and the current process id. The outer catch
 * swallows every exception, so callers see no error from reporting.
 */
using System;
using System.Diagnostics;
using System.IO;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Logging;
using Galvitix.Core.Web.WebService;

namespace Galvitix.Core.Utils
{
    public static class CrashUtil
    {
        /// <summary>
        /// Together with the restart part this gives, for example: -subject:"IP: ..., UserId: ...,
        /// Username: ... " -attachment:"...\app.crash.log" -restart:"...\Plusimage.exe" -pid:1234.
        /// </summary>
        private const string ARGUMENTS_FORMAT = "-subject:\"{0}\" -attachment:\"{1}\" ";
        private const string RESTART_ARGUMENTS_FORMAT = "-restart:\"{0}\" -pid:{1}";
        private const string APPLICATION_FILE_NAME = "Plusimage.exe";
        private const string CRASH_REPORTER_RESOURCE_NAME = "Galvitix.Core.Resources.Dalmevo.CrashReporter.exe";

        #region Public methods

        public static void ReportCrash(Boolean promptUser)
        {
            ReportCrash(promptUser, false);
        }

        public static void ReportCrash(Boolean promptUser, Boolean isUserTriggered)
        {
            try
            {
                Boolean restartApplication = false;
                Boolean sendReport = true;

                if (promptUser)
                {
                    // When InvokeMethod returns true, this call ends and the invoked call does the
                    // work; that call goes through the one-argument overload, so isUserTriggered
                    // is false there.
                    if (GuiDispatcherUtil.InvokeMethod(new Action<Boolean>(ReportCrash), new Object[] { promptUser }))
                    {
                        return;
                    }

                    SendCrashReportControl sendCrashReportControl = new SendCrashReportControl();
                    MessageBox messageBox = new MessageBox(sendCrashReportControl, "error", MessageBoxButton.OkCancel, "Yes", "No");
                    MessageBoxResult messageBoxResult = messageBox.Show();

                    restartApplication = sendCrashReportControl.RestartApplication;
                    // Cancel drops the report, but a restart chosen in the control still goes
                    // ahead.
                    if (messageBoxResult == MessageBoxResult.Cancel)
                    {
                        sendReport = false;
                    }
                }

                // Nothing to launch when neither a report nor a restart is wanted.
                if (!sendReport && !restartApplication)
                {
                    return;
                }

                // If the crash reporter already exists - Replace it with the one in this assembly resources
                if (File.Exists(FileUtil.CrashReporterExe))
                {
                    try
                    {
                        File.Delete(FileUtil.CrashReporterExe);
                    }
                    catch (UnauthorizedAccessException exception)
                    {
                        if (Log.Warn())
                        {
                            // Leaves the existing copy in place; the File.Exists check below then
                            // finds it and reuses it.
                            Log.Warn("Not replacing crash reporter in temp folder since it's already in use sending a different report", exception);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (Log.Error())
                        {
                            Log.Error("Exception caught while trying to delete crash reporter from temp in order to replace it - Forcing deletion.", ex);
                        }
                        FileUtil.Delete(FileUtil.CrashReporterExe);
                    }
                }
                // After a failed delete the file still exists, so extraction is skipped and the
                // old copy runs.
                if (!File.Exists(FileUtil.CrashReporterExe))
                {
                    try
                    {
                        ResourceUtil.WriteResourceToFile(CRASH_REPORTER_RESOURCE_NAME, FileUtil.CrashReporterExe);
                    }
                    catch (Exception ex)
                    {
                        if (Log.Error())
                        {
                            Log.Error("Exception caught while trying to write crash reporter resource to temp folder", ex);
                        }
                    }
                }
                //If crash reporter exists in temp - set it's command line arguments and run it
                if (File.Exists(FileUtil.CrashReporterExe))
                {
                    String arguments = String.Empty;

                    // Create report arguments
                    if (sendReport)
                    {
                        // Example: a log at C:\logs\app.log gives C:\logs\app.crash.log.
                        String newLogFileName = Path.GetFileNameWithoutExtension(ConfigHelper.LogFile) + ".crash.log";
                        String newLogFile = Path.Combine(Path.GetDirectoryName(ConfigHelper.LogFile), newLogFileName);

                        // Report will be sent with: IP, UserId and Username
                        String subject = String.Format("IP: {0}, UserId: {1}, Username: {2} ", InternetUtil.GetExternalIpAddress(), WebServiceStatus.SignedInUserId,
                                                       WebServiceStatus.SignedInUserName);
                        if (isUserTriggered)
                        {
                            subject = "User Sent Log File. " + subject;
                        }

                        if (Log.Warn())
                        {
                            Log.Warn(InfoUtil.CrashInfo);
                        }

                        // Quotes would break out of the quoted command line argument
                        subject = subject.Replace("\"", "'");
                        arguments = String.Format(ARGUMENTS_FORMAT, subject, newLogFile);

                        // Copy log file to be sent with a new name
                        try
                        {
                            // Overwrites any earlier crash copy; a failed copy is ignored and the
                            // reporter still starts with the attachment path.
                            File.Copy(ConfigHelper.LogFile, newLogFile, true);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Create restart arguments
                    if (restartApplication)
                    {
                        Int32 currentProcessPid = Process.GetCurrentProcess().Id;
                        String applicationFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, APPLICATION_FILE_NAME);

                        // Appended after any report arguments, so one launch can both send and
                        // restart; with only a restart, the arguments hold just this part.
                        arguments += String.Format(RESTART_ARGUMENTS_FORMAT, applicationFileName, currentProcessPid);
                    }

                    if (Log.Notice())
                    {
                        Log.Notice("Starting crash reporter: {0}", FileUtil.CrashReporterExe);
                        Log.Notice("              arguments: {0}", arguments);
                    }
                    // UseShellExecute false starts the executable directly, not through the shell.
                    Process.Start(new ProcessStartInfo
                                      {
                                          FileName = FileUtil.CrashReporterExe, 
                                          Arguments = arguments, 
                                          UseShellExecute = false
                                      });
                }
                else
                {
                    if (Log.Error())
                    {
                        Log.Error("Attempted to send crash report, but Galvitix.CrashReporter isn't found at: '{0}'", FileUtil.CrashReporterExe);
                    }
                }
            }
            catch
            {
                //Silent catch for sending error report
            }
        }
        #endregion
    }
}
