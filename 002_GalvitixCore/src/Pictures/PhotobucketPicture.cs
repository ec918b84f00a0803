/*
 * Represents a picture found through Photobucket, whose details are filled by asking the
 * Photobucket API for the width and height of each non-original size. The base GetDetails runs
 * InternalGetDetails once in the background. This override sets its own flag before calling the
 * base, and IsDetailed reports true only when both this flag and the base flag are set.
 */
using Galvitix.Core.Logging;
using Galvitix.Core.Providers;
using Galvitix.Core.Settings;
using System;
using System.Windows;
using Galvitix.Core.Providers.Photobucket.Impl;
using Galvitix.Core.Providers.Photobucket.Impl.Results;

namespace Galvitix.Core.Pictures
{
    /// <summary>
    /// Represents a picture that was found by the PhotobucketProvider.
    /// </summary>
    public class PhotoBucketPicture : Picture
    {
        #region Private members

        private const string API_KEY = "YOUR_PHOTOBUCKET_API_KEY";
        private const string API_SECRET = "YOUR_PHOTOBUCKET_API_SECRET";

        private static readonly ProviderType ms_providerType = new ProviderType(typeof(Galvitix.Core.Providers.Photobucket.PhotobucketProvider));

        private bool m_isDetailed;

        #endregion

        /// <summary>
        /// Leaves m_isDetailed false, so IsDetailed stays false until InternalGetDetails has run.
        /// </summary>
        public PhotoBucketPicture()
        {
            m_isDetailed = false;
        }

        /// <summary>
        /// Relies on the field default to keep m_isDetailed false, so details are still fetched for
        /// pictures built this way.
        /// </summary>
        public PhotoBucketPicture(string url, string title, string ownerURL, string ownerUserName, DateTime datePublished)
            : base(url, title, ms_providerType)
        {
            Owner.Url = ownerURL;
            Owner.UserName = ownerUserName;
            DatePublished = datePublished;
        }

        #region Overrides

        public override bool IsDetailed
        {
            get { return base.IsDetailed && m_isDetailed; }
        }

        protected override void InternalGetDetails()
        {
            var api = new PhotobucketApi(API_KEY, API_SECRET);
            GetMetaDataResult result;

            // The lock is held across every API call, so other code that locks Sizes.SyncRoot,
            // such as LargestSize, waits until all sizes are done.
            lock (Sizes.SyncRoot)
            {
                foreach (PictureSize size in Sizes.Values)
                {
                    // Each size has its own try block, so an exception is logged and the remaining
                    // sizes are still processed.
                    try
                    {
                        if (size.Size == Size.Original)
                            continue;

                        result = api.GetMediaMetaData2(size.Url);

                        // An unsuccessful result leaves that size's Width and Height unchanged.
                        if (!result.Succeeded)
                            continue;

                        size.Width = result.MetaData.Width;
                        size.Height = result.MetaData.Height;
                    }
                    catch (Exception ex)
                    {
                        if (Log.Error())
                            Log.Error(string.Format("Exception caught while trying to get details for {0}", this), ex);
                    }
                }
            }

            // Set even when some sizes failed, so details are not fetched again for this instance.
            m_isDetailed = true;
            // Called last so the base class's steps run after the sizes are filled, as its
            // contract asks of overrides.
            base.InternalGetDetails();
        }

        #endregion
    }
}
