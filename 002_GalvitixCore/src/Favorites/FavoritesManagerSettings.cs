/*
 * Settings object that maps each tag to an observable list of pictures, stored in the project's
 * SerializableDictionary.
 */
using System.Collections.ObjectModel;

using Galvitix.Core.Pictures;
using Galvitix.Core.Serialization;

namespace Galvitix.Core.Favorites
{
    public class FavoritesManagerSettings
    {
        public SerializableDictionary<Tag, ObservableCollection<Picture>> TagsToPictures { get; set; } 

        public FavoritesManagerSettings()
        {
            // The dictionary starts empty rather than null, so callers can add entries right away.
            TagsToPictures = new SerializableDictionary<Tag, ObservableCollection<Picture>>();
        }
    }
}
