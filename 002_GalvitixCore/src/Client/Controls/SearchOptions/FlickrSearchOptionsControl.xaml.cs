/*
 * Lets the user set Flickr search options in radio buttons, check boxes, a text box and four
 * DatePicker controls, and turns them into a FlickrSearchOptions and back. The getter reads the
 * controls fresh on each call. The setter writes every control from the options, mapping the
 * DateTime.MinValue and DateTime.MaxValue bounds to empty pickers so the two directions
 * round-trip.
 */
using System;
using System.Linq;
using FlickrNet;
using Galvitix.Core.Providers;
using Galvitix.Core.Providers.Flickr;

namespace Galvitix.Core.Client.Controls.SearchOptions
{
    /// <summary>
    /// Interaction logic for FlickrSearchOptionsControl.xaml
    /// </summary>
    internal partial class FlickrSearchOptionsControl : ProviderSearchOptionsControl
    {
        public FlickrSearchOptionsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reading builds a new options object from the controls each time. "Creative Commons"
        /// means every licence named Attribution, as in the Creative Commons preset; an unset
        /// date leaves its bound open.
        /// </summary>
        public override ProviderSearchOptions SearchOptions
        {
            get
            {
                // Each radio group is read by testing its non-default buttons. The mode is Tags
                // only when rdbTags is checked, and AllTags only when rdbAllTags is. For sort
                // order, interestingness is tested before date posted, leaving Relevance when
                // neither is checked.
                return new FlickrSearchOptions
                {
                    SearchMode = rdbTags.IsChecked == true ? FlickrSearchMode.Tags : FlickrSearchMode.Text,
                    TagMode = rdbAllTags.IsChecked == true ? FlickrTagMode.AllTags : FlickrTagMode.AnyTag,
                    SortOrder = rdbInterestingness.IsChecked == true ? FlickrSortOrder.InterestingnessDescending
                        : rdbDatePosted.IsChecked == true ? FlickrSortOrder.DatePostedDescending : FlickrSortOrder.Relevance,
                    ContentType = chkPhotosOnly.IsChecked == true ? FlickrContentType.PhotosOnly : FlickrContentType.All,
                    Licenses = chkCreativeCommons.IsChecked == true
                        ? FlickrProvider.Licenses.Values.Where(license => license.Name.StartsWith("Attribution")).Select(license => license.Id).ToArray()
                        : new int[0],
                    IsLargeSizeRequired = chkLargeSize.IsChecked == true,
                    IsOriginalSizeRequired = chkOriginalSize.IsChecked == true,
                    UserId = txtUserId.Text,
                    MinTakenDate = dateTakenAfter.Value ?? DateTime.MinValue,
                    MaxTakenDate = dateTakenBefore.Value ?? DateTime.MaxValue,
                    MinUploadDate = dateUploadedAfter.Value ?? DateTime.MinValue,
                    MaxUploadDate = dateUploadedBefore.Value ?? DateTime.MaxValue
                };
            }
            set
            {
                // Null or another provider's options reset the controls to the defaults.
                FlickrSearchOptions searchOptions = value as FlickrSearchOptions ?? new FlickrSearchOptions();

                rdbText.IsChecked = searchOptions.SearchMode == FlickrSearchMode.Text;
                // Any mode other than Text checks the tags button, so the pair stays exclusive
                // even for a mode the getter never produces.
                rdbTags.IsChecked = searchOptions.SearchMode != FlickrSearchMode.Text;
                rdbAnyTag.IsChecked = searchOptions.TagMode == FlickrTagMode.AnyTag;
                rdbAllTags.IsChecked = searchOptions.TagMode == FlickrTagMode.AllTags;
                rdbRelevance.IsChecked = searchOptions.SortOrder == FlickrSortOrder.Relevance;
                rdbInterestingness.IsChecked = searchOptions.SortOrder == FlickrSortOrder.InterestingnessDescending;
                rdbDatePosted.IsChecked = searchOptions.SortOrder == FlickrSortOrder.DatePostedDescending;
                chkPhotosOnly.IsChecked = searchOptions.ContentType == FlickrContentType.PhotosOnly;
                // Any non-empty licence list checks the box, and reading back yields every
                // Attribution licence, so a list with only some of them comes back as the full
                // set.
                chkCreativeCommons.IsChecked = searchOptions.Licenses.Length > 0;
                chkLargeSize.IsChecked = searchOptions.IsLargeSizeRequired;
                chkOriginalSize.IsChecked = searchOptions.IsOriginalSizeRequired;
                txtUserId.Text = searchOptions.UserId;
                // A date equal to the open bound shows as an empty picker. For example, a
                // MinTakenDate of DateTime.MinValue gives null here, and the getter turns that
                // null back into DateTime.MinValue.
                dateTakenAfter.Value = searchOptions.MinTakenDate == DateTime.MinValue ? (DateTime?)null : searchOptions.MinTakenDate;
                dateTakenBefore.Value = searchOptions.MaxTakenDate == DateTime.MaxValue ? (DateTime?)null : searchOptions.MaxTakenDate;
                dateUploadedAfter.Value = searchOptions.MinUploadDate == DateTime.MinValue ? (DateTime?)null : searchOptions.MinUploadDate;
                dateUploadedBefore.Value = searchOptions.MaxUploadDate == DateTime.MaxValue ? (DateTime?)null : searchOptions.MaxUploadDate;
            }
        }
    }
}
