namespace Galvitix.Core.Serialization
{
    /// <summary>
    /// Holds one data object and loads it from or saves it to its store.
    /// </summary>
    interface ISerializer<T>
    {
        T Data { get; set; }

        void Load();

        void Save();

        void Reset();
    }
}
