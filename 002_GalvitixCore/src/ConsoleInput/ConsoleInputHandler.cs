/*
 * Reads console keystrokes on a polling thread and passes each finished line to the registered
 * plugins in order, stopping at the first whose Handle returns true. The line "/?" logs every
 * plugin's options instead. The thread starts when the first plugin is added and runs until Stop
 * clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Galvitix.Core.Logging;
using Galvitix.Core.Utils;

namespace Galvitix.Core.ConsoleInput
{
    public static class ConsoleInputHandler
    {
        /// <summary>
        /// Milliseconds slept after each check. At most one key is read per pass, so typing is
        /// taken in at up to ten keys a second, with the rest left waiting in the console buffer.
        /// </summary>
        private const int MinWaitTime = 100;
        public static void Stop()
        {
            m_keepHandlingInput = false;
        }

        /// <summary>
        /// Checked once per loop, so after Stop the thread exits within about one poll interval.
        /// </summary>
        private static bool m_keepHandlingInput = true;
        private static readonly object m_lock = new object();
        private static readonly List<IInputHandlerPlugin> m_inputHandlers = new List<IInputHandlerPlugin>();

        public static void AddInputHandlerPlugin(IInputHandlerPlugin inputHandlerPlugin)
        {
            lock (m_lock)
            {
                m_inputHandlers.Add(inputHandlerPlugin);

                // Only the first registration starts the reading thread. Later plugins join the
                // list it already walks.
                if (m_inputHandlers.Count == 1)
                {
                    Thread inputThread = new Thread(HandleConsoleInput) { Name = "ConsoleInputHandler" };
                    inputThread.Start();
                }
            }
        }

        private static void HandleConsoleInput()
        {
            var inputCache = string.Empty;

            while (m_keepHandlingInput)
            {
                if (Console.KeyAvailable)
                {
                    var keyInfo = Console.ReadKey();

                    if (keyInfo.Key == ConsoleKey.Enter)
                    {
                        Console.WriteLine();
                        if (inputCache == "/?")
                        {
                            LogOptions();
                        }
                        else
                        {
                            lock (m_lock)
                            {
                                foreach (var inputHandler in m_inputHandlers)
                                {
                                    if (inputHandler.Handle(inputCache))
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        inputCache = string.Empty;
                    }
                    else
                    {
                        // Every key other than Enter, Backspace included, is appended as its
                        // KeyChar.
                        inputCache += keyInfo.KeyChar;
                    }
                }
                Thread.Sleep(MinWaitTime);
            }
        }

        private static void LogOptions()
        {
            if (!Log.Info())
            {
                return;
            }

            Log.Info("Console input Options:");
            Log.Info("======================");

            foreach (var inputHandler in m_inputHandlers)
            {
                foreach (var option in inputHandler.InputOptions)
                {
                    // Pads each name to a 10-character column; for example, "help" gets 6 spaces
                    // before its description.
                    Log.Info("{0}{1} {2}", option.Name, StringUtil.ConvertToSpaces(10 - option.Name.Length), option.Description);
                }
            }

            Log.Info(string.Empty);
        }
    }
}
