/*
 * Holds cache state in a form that can be serialized: an ordered string list, a string-to-string
 * map, a second string list and a long size, all created empty or zero by the constructor so none
 * of them starts null.
 */
namespace Galvitix.Core.Cache
{
    using System;

    using Galvitix.Core.Serialization;

    [Serializable]
    public class CacheManagerSettings
    {
        public SerializableList<string> OrderedItems             { get; set; }
        public SerializableDictionary<string, string> Items      { get; set; }
        public SerializableList<string> ItemsToDelete            { get; set; }
        public long CacheSize                                    { get; set; }

        public CacheManagerSettings()
        {
            OrderedItems = new SerializableList<string>();
            Items = new SerializableDictionary<string, string>();
            ItemsToDelete = new SerializableList<string>();
            CacheSize = 0L;
        }
    }
}
