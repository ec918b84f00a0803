/*
 * Edits the search options for the OneTwoThreeRf provider through text boxes, a checkbox and
 * several groups of radio buttons. The SearchOptions getter builds a fresh
 * OneTwoThreeRfSearchOptions from the current control state on every read, and its setter pushes
 * an options object back into the controls. Each enum option has a private property that maps one
 * group of radio buttons to the enum: reading returns the first checked button in a fixed order,
 * with a default when none is checked, and writing checks the one matching button. No state is
 * kept in fields; the controls themselves hold every value.
 */
using System.Windows;
using System.Windows.Controls;
using Galvitix.Core.Providers;
using Galvitix.Core.Providers.OneTwoThreeRf;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Client.Controls.SearchOptions {
    /// <summary>
    /// Interaction logic for OneTwoThreeRfSearchOptionsControl.xaml
    /// </summary>
    internal partial class OneTwoThreeRfSearchOptionsControl : ProviderSearchOptionsControl {
        public OneTwoThreeRfSearchOptionsControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Each get makes a new instance, so later edits in the UI do not change an options object
        /// that was already handed out.
        /// </summary>
        public override ProviderSearchOptions SearchOptions {
            get {
                 // Exclude query and contributor id are copied as typed, including empty strings;
                 // only the similar-image id is parsed.
                 return new OneTwoThreeRfSearchOptions {
                                                           ExcludeQuery = txtExcludeQuery.Text,
                                                           KeywordMatch = KeywordMatch,
                                                           OrderBy = OrderBy,
                                                           Orientation = Orientation,
                                                           MediaType = MediaType,
                                                           Model = Model,
                                                           IsAdultFilterOn = chkAdultFilter.IsChecked.Value,
                                                           ContributorId = txtContributorId.Text,
                                                           Language = SearchLanguage,
                                                           SimilarToImageId = SimilarToImageId
                                                       };
            }
            set {
                // Null or any other options type falls back to a new OneTwoThreeRfSearchOptions,
                // so the controls show that object's defaults instead of failing on the cast.
                var op = value is OneTwoThreeRfSearchOptions ? (OneTwoThreeRfSearchOptions)value : new OneTwoThreeRfSearchOptions();
                txtExcludeQuery.Text = op.ExcludeQuery;
                KeywordMatch = op.KeywordMatch;
                OrderBy = op.OrderBy;
                Orientation = op.Orientation;
                MediaType = op.MediaType;
                Model = op.Model;
                txtContributorId.Text = op.ContributorId;
                SearchLanguage = op.Language;
                chkAdultFilter.IsChecked = op.IsAdultFilterOn;
                SimilarToImageId = op.SimilarToImageId;
            }
        }


        /// <summary>
        /// Text that StringUtil.IsWhitespaceOrNullOrBlank accepts reads as null, and so does text
        /// int.TryParse rejects; for example "4521" gives 4521, "-7" gives -7 and "45a" gives null.
        /// </summary>
        private int? SimilarToImageId {
            get {
                if (StringUtil.IsWhitespaceOrNullOrBlank(txtSimilarToImageId.Text))
                    return null;
                int intParsed;
                if (int.TryParse(txtSimilarToImageId.Text, out intParsed))
                    return intParsed;
                return null;
            }
            // A null value writes an empty string, because Nullable<int>.ToString returns "" when
            // there is no value, so the box is cleared.
            set { txtSimilarToImageId.Text = value.ToString(); }
        }


        /// <summary>
        /// Buttons are tested in the order English, French, Deutsch, Italian, Spanish; the first
        /// checked one wins, and none checked gives English.
        /// </summary>
        private OneTwoThreeRfLanguage SearchLanguage {
            get {
                if (rdbEnglish.IsChecked.Value)
                    return OneTwoThreeRfLanguage.English;
                if (rdbFrench.IsChecked.Value)
                    return OneTwoThreeRfLanguage.French;
                if (rdbDeutsch.IsChecked.Value)
                    return OneTwoThreeRfLanguage.Deutsch;
                if (rdbItalian.IsChecked.Value)
                    return OneTwoThreeRfLanguage.Italian;
                if (rdbSpanish.IsChecked.Value)
                    return OneTwoThreeRfLanguage.Spanish;
                return OneTwoThreeRfLanguage.English;
            }
            // Unlike the other setters, this one clears no buttons and only checks the matching
            // one, so a value outside the five cases leaves the current selection as it is.
            set {
                switch (value) {
                    case OneTwoThreeRfLanguage.English:
                        rdbEnglish.IsChecked = true;
                        break;
                    case OneTwoThreeRfLanguage.French:
                        rdbFrench.IsChecked = true;
                        break;
                    case OneTwoThreeRfLanguage.Deutsch:
                        rdbDeutsch.IsChecked = true;
                        break;
                    case OneTwoThreeRfLanguage.Italian:
                        rdbItalian.IsChecked = true;
                        break;
                    case OneTwoThreeRfLanguage.Spanish:
                        rdbSpanish.IsChecked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// The first checked of Any, Asian, Hispanic, Caucasian, AfricanAmerican and NoModel wins;
        /// none checked reads as Any.
        /// </summary>
        private OneTwoThreeRfModel Model {
            get {
                if (rdbAnyModel.IsChecked.Value)  return OneTwoThreeRfModel.Any;
                if (rdbAsian.IsChecked.Value) return OneTwoThreeRfModel.Asian;
                if (rdbHispanic.IsChecked.Value) return OneTwoThreeRfModel.Hispanic;
                if (rdbCaucasian.IsChecked.Value) return OneTwoThreeRfModel.Caucasian;
                if (rdbAfricanAmerican.IsChecked.Value) return OneTwoThreeRfModel.AfricanAmerican;
                if (rdbNoModel.IsChecked.Value) return OneTwoThreeRfModel.NoModel;
                return OneTwoThreeRfModel.Any;
            }
            set {
                // Clearing all six first leaves exactly one checked afterwards, even if the
                // buttons do not share a radio group. A value matching no case leaves them all
                // unchecked, which the getter then reads as Any.
                rdbAnyModel.IsChecked = false;
                rdbAsian.IsChecked = false;
                rdbHispanic.IsChecked = false;
                rdbCaucasian.IsChecked = false;
                rdbAfricanAmerican.IsChecked = false;
                rdbNoModel.IsChecked = false;
                switch (value) {
                    case OneTwoThreeRfModel.Any:
                        rdbAnyModel.IsChecked = true;
                        break;
                    case OneTwoThreeRfModel.Asian:
                        rdbAsian.IsChecked = true;
                        break;
                    case OneTwoThreeRfModel.Hispanic:
                        rdbHispanic.IsChecked = true;
                        break;
                    case OneTwoThreeRfModel.Caucasian:
                        rdbCaucasian.IsChecked = true;
                        break;
                    case OneTwoThreeRfModel.AfricanAmerican:
                        rdbAfricanAmerican.IsChecked = true;
                        break;
                    case OneTwoThreeRfModel.NoModel:
                        rdbNoModel.IsChecked = true;
                        break;
                }
            }
        }


        /// <summary>
        /// The Any content button maps to All, Photos to Photography and Illustrations to
        /// Illustration; none checked reads as All.
        /// </summary>
        private OneTwoThreeRfMediaType MediaType {
            get {
                if (rdbAnyContent.IsChecked.Value) return OneTwoThreeRfMediaType.All;
                if (rdbPhotos.IsChecked.Value) return OneTwoThreeRfMediaType.Photography;
                if (rdbIllustrations.IsChecked.Value) return OneTwoThreeRfMediaType.Illustration;
                return OneTwoThreeRfMediaType.All;
            }
            set {
                // Same clear-then-check pattern as Model; an unmatched value leaves all three
                // unchecked and reads back as All.
                rdbAnyContent.IsChecked = false;
                rdbPhotos.IsChecked = false;
                rdbIllustrations.IsChecked = false;
                switch (value) {
                    case OneTwoThreeRfMediaType.All:
                        rdbAnyContent.IsChecked = true;
                        break;
                    case OneTwoThreeRfMediaType.Photography:
                        rdbPhotos.IsChecked = true;
                        break;
                    case OneTwoThreeRfMediaType.Illustration:
                        rdbIllustrations.IsChecked = true;
                        break;
                }
            }
        }


        /// <summary>
        /// Horizontal is tested first and the all-orientations button last; with none checked the
        /// result is All as well.
        /// </summary>
        private OneTwoThreeRfOrientation Orientation {
            get {
                if (rdbHorizontal.IsChecked.Value) return OneTwoThreeRfOrientation.Horizontal;
                if (rdbVertical.IsChecked.Value) return OneTwoThreeRfOrientation.Vertical;
                if (rdbSquare.IsChecked.Value) return OneTwoThreeRfOrientation.Square;
                if (rdbAllOrientation.IsChecked.Value) return OneTwoThreeRfOrientation.All;
                return OneTwoThreeRfOrientation.All;
            }
            set {
                // All four are cleared before the matching one is set; an unmatched value reads
                // back as All.
                rdbHorizontal.IsChecked = false;
                rdbVertical.IsChecked = false;
                rdbSquare.IsChecked = false;
                rdbAllOrientation.IsChecked = false;
                switch (value) {
                    case OneTwoThreeRfOrientation.Horizontal:
                        rdbHorizontal.IsChecked = true;
                        break;
                    case OneTwoThreeRfOrientation.Vertical:
                        rdbVertical.IsChecked = true;
                        break;
                    case OneTwoThreeRfOrientation.Square:
                        rdbSquare.IsChecked = true;
                        break;
                    case OneTwoThreeRfOrientation.All:
                        rdbAllOrientation.IsChecked = true;
                        break;
                }
            }
        }


        /// <summary>
        /// The fallback here is Downloads, not the first button tested: with none of Latest,
        /// Downloads or Random checked, Downloads is returned.
        /// </summary>
        private OneTwoThreeRfOrderBy OrderBy {
            get {
                if (rdbLatest.IsChecked.Value)
                    return OneTwoThreeRfOrderBy.Latest;
                if (rdbDownloads.IsChecked.Value)
                    return OneTwoThreeRfOrderBy.Downloads;
                if (rdbRandom.IsChecked.Value)
                    return OneTwoThreeRfOrderBy.Random;
                return OneTwoThreeRfOrderBy.Downloads;
            }
            set {
                // After clearing, an unmatched value leaves no button checked and reads back as
                // Downloads.
                rdbLatest.IsChecked = false;
                rdbDownloads.IsChecked = false;
                rdbRandom.IsChecked = false;
                switch (value) {
                    case OneTwoThreeRfOrderBy.Latest:
                        rdbLatest.IsChecked = true;
                        break;
                    case OneTwoThreeRfOrderBy.Downloads:
                        rdbDownloads.IsChecked = true;
                        break;
                    case OneTwoThreeRfOrderBy.Random:
                        rdbRandom.IsChecked = true;
                        break;
                }
            }
        }


        /// <summary>
        /// All is tested before Any; none checked gives All.
        /// </summary>
        private OneTwoThreeRfKeywordMatch KeywordMatch {
            get {
                if (rdbAll.IsChecked.Value) return OneTwoThreeRfKeywordMatch.All;
                if (rdbAny.IsChecked.Value) return OneTwoThreeRfKeywordMatch.Any;
                return OneTwoThreeRfKeywordMatch.All;
            }
            set {
                // Both buttons are cleared first, so an unmatched value reads back as All.
                rdbAll.IsChecked = false;
                rdbAny.IsChecked = false;
                switch (value) {
                    case OneTwoThreeRfKeywordMatch.All:
                        rdbAll.IsChecked = true;
                        break;
                    case OneTwoThreeRfKeywordMatch.Any:
                        rdbAny.IsChecked = true;
                        break;
                }
            }
        }
    }
}
