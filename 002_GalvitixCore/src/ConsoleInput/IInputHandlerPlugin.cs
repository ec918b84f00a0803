namespace Galvitix.Core.ConsoleInput
{
    using System.Collections.Generic;

    /// <summary>
    /// Handles lines typed into the console, see <see cref="ConsoleInputHandler"/>.
    /// </summary>
    public interface IInputHandlerPlugin
    {
        /// <summary>
        /// The options this plugin handles, listed by "/?".
        /// </summary>
        IEnumerable<InputOption> InputOptions { get; }

        /// <summary>
        /// Handles an entered line.
        /// </summary>
        /// <returns>True if the line was handled, so no further plugin gets it.</returns>
        bool Handle(string input);
    }
}
