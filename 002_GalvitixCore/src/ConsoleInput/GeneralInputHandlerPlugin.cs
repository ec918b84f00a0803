/*
 * Provides console commands for diagnostics: each command name maps to a parameterless handler
 * that forces garbage collection, logs the loaded assemblies, or fires the web service bulk events
 * at once. The host can list the commands through InputOptions and passes each typed line to
 * Handle, which runs the matching handler and reports whether the line was recognised.
 */
namespace Galvitix.Core.ConsoleInput
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using Galvitix.Core.Logging;
    using Galvitix.Core.Utils;
    using Galvitix.Core.Web.WebService;

    public class GeneralInputHandlerPlugin : IInputHandlerPlugin
    {
        /// <summary>
        /// Shared by all instances because it is static; the constructor adds to it, and
        /// Dictionary.Add throws if an equal key is already present.
        /// </summary>
        private static readonly Dictionary<InputOption, Delegate> m_inputOptions = new Dictionary<InputOption, Delegate>();

        public GeneralInputHandlerPlugin()
        {
            m_inputOptions.Add(new InputOption("gc", "Force garbage collection (GC.Collect())"), new Action(HandleGc));
            m_inputOptions.Add(new InputOption("assemblies", "Display the assemblies that are loaded into the current AppDomain"), new Action(HandleAssemblies));
            m_inputOptions.Add(new InputOption("bulk", "Fires WebService bulk event immediately"), new Action(FireBulkEvents));
        }

        public IEnumerable<InputOption> InputOptions
        {
            get
            {
                return m_inputOptions.Keys;
            }
        }

        public bool Handle(string input)
        {
            // The lookup key is built from the raw input with no description, so whether a line
            // matches depends on how InputOption compares keys; unmatched input returns false.
            InputOption option = new InputOption(input, null);
            if (m_inputOptions.ContainsKey(option))
            {
                // DynamicInvoke calls the stored Action with no arguments; an exception thrown by
                // the handler comes back wrapped in a TargetInvocationException.
                m_inputOptions[option].DynamicInvoke();

                return true;
            }

            return false;    
        }

        private static void HandleGc()
        {
            GcUtil.Gc();
        }

        private static void HandleAssemblies()
        {
            // Skips the whole listing when Log.Info() returns false, so the assemblies are not
            // enumerated when nothing would be written.
            if (!Log.Info())
            {
                return;
            }

            Log.Info("Assemblies loaded into AppDomain:");
            Log.Info("=================================");
            foreach (Assembly assemblyName in AppDomain.CurrentDomain.GetAssemblies())
            {
                Log.Info((object)assemblyName.GetName());
            }
            Log.Info(string.Empty);
        }

        private static void FireBulkEvents()
        {
            WebService.FireBulkEvents();
        }
    }
}
