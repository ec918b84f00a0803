namespace Galvitix.Core.ConsoleInput
{
    /// <summary>
    /// Describes an option in the console input
    /// </summary>
    public class InputOption
    {
        /// <summary>
        /// The name of the option
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// The description of the option
        /// </summary>
        public string Description
        {
            get;
            private set;
        }

        /// <summary>
        /// Default ctor
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="description">Description</param>
        public InputOption(string name, string description)
        {
            Name = name;
            Description = description;
        }

        /// <summary>
        /// Compares two input options
        /// </summary>
        /// <param name="obj">Other input option</param>
        /// <returns>true if they're equal, false otherwise</returns>
        public override bool Equals(object obj)
        {
            // Options are equal by Name alone; Description is ignored.
            InputOption otherOption = obj as InputOption;

            if (otherOption == null)
            {
                return false;
            }

            return Name == otherOption.Name;
        }

        /// <summary>
        /// Calculates the hash code
        /// </summary>
        /// <returns>The hash code</returns>
        public override int GetHashCode()
        {
            // Throws if Name is null, so a null-named option cannot be used as a dictionary key or
            // in a set.
            return Name.GetHashCode();
        }
    }
}
