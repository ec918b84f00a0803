/*
 * Holds a serializable map from URL strings to Picture objects, which the constructor starts empty
 * rather than null.
 */
using Galvitix.Core.Pictures;
using Galvitix.Core.Serialization;

namespace Galvitix.Core.Lightbox
{
    public class LightboxManagerSettings
    {
        public SerializableDictionary<string, Picture> URLsToPictures { get; set; }

        public LightboxManagerSettings()
        {
            URLsToPictures = new SerializableDictionary<string, Picture>();
        }
    }
}
