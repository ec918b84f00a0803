/*
 * Search options for the Facebook provider: the session identity, the album and subject being
 * browsed, and a list of photo ids. Query is built from the subject and album names, and any value
 * assigned to it is ignored. Clone copies every field. CopyIndependentOptions carries only the
 * session identity over to another options object, after the base class has copied its own part.
 */
using System.Collections.Generic;

namespace Galvitix.Core.Providers.Facebook
{
    public class FacebookSearchOptions : ProviderSearchOptions
    {
        public long UserId { get; set; }
        public string UserSecret { get; set; }
        public string SessionKey { get; set; }
        public long AlbumId { get; set; }
        public string AlbumName { get; set; }
        public long SubjectId { get; set; }
        public string SubjectName { get; set; }
        public List<long> PhotoIds { get; set; }

        /// <summary>
        /// AlbumName is not set here, so it starts as null.
        /// </summary>
        public FacebookSearchOptions()
        {
            UserId = 0;
            UserSecret = null;
            SessionKey = null;
            AlbumId = 0;
            SubjectId = 0;
            SubjectName = null;
            PhotoIds = new List<long>();
        }

        public override string Query
        {
            get
            {
                // With SubjectName "Team", AlbumId 0 gives "Team". With AlbumId 5 and AlbumName
                // "Trip", it gives "Team - Trip".
                if (AlbumId == 0)
                {
                    return SubjectName;
                }
                else
                {
                    return SubjectName + " - " + AlbumName;
                }
            }
            // The assigned value is discarded; Query always comes from the subject and album
            // fields.
            set
            {
            }
        }

        public override ProviderSearchOptions Clone()
        {
            // PhotoIds is assigned by reference, so the clone and the original share one list
            // object.
            FacebookSearchOptions options = new FacebookSearchOptions()
                                                {
                                                    Count = Count,
                                                    StartIndex = StartIndex,
                                                    UserId = UserId,
                                                    UserSecret = UserSecret,
                                                    SessionKey = SessionKey,
                                                    AlbumId = AlbumId,
                                                    AlbumName = AlbumName,
                                                    SubjectId = SubjectId,
                                                    SubjectName = SubjectName,
                                                    PhotoIds = PhotoIds
                                                };

            return options;
        }

        public override ProviderSearchOptions CopyIndependentOptions(ProviderSearchOptions copyToSearchOptions)
        {
            // The base copy runs first. If the target is not a FacebookSearchOptions, it is
            // returned with only the base copy applied.
            copyToSearchOptions = base.CopyIndependentOptions(copyToSearchOptions);

            FacebookSearchOptions options = copyToSearchOptions as FacebookSearchOptions;
            if (options == null)
            {
                return copyToSearchOptions;
            }

            // Only the session identity is copied; the target keeps its own album, subject and
            // photo ids.
            options.SessionKey = SessionKey;
            options.UserId = UserId;
            options.UserSecret = UserSecret;

            return options;
        }
    }
}
