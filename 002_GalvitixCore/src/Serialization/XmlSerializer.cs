/*
 * Stores data of type T as one XML file through the framework's XmlSerializer, behind the load and
 * save overrides of SerializerBase.
 */
using System.IO;

namespace Galvitix.Core.Serialization
{
    /// <summary>
    /// Stores the data as XML with the framework's XmlSerializer.
    /// </summary>
    class XmlSerializer<T> : SerializerBase<T> where T : new()
    {
        public XmlSerializer(string file) : base(file)
        {
        }

        protected override T Load(FileInfo file)
        {
            // FileMode.Open throws when the file is missing; that and any XML error from
            // Deserialize go on to the caller.
            using (Stream fileStream = file.Open(FileMode.Open))
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(fileStream);
            }
        }

        protected override void Save(T data, FileInfo file)
        {
            // Create empties an existing file, so the new XML replaces the old content with no
            // bytes left over.
            using (Stream fileStream = file.Create())
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                serializer.Serialize(fileStream, data);
            }
        }
    }
}
