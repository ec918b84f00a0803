/*
 * Converts between a WPF panel of checkboxes, radio buttons and text boxes and a
 * FotoliaSearchOptions object, in both directions. The public SearchOptions getter builds a new
 * options object from private helper properties, each of which reads one group of controls. The
 * setter pushes each option back through the same helpers into the controls. The helpers use two
 * "no value" conventions: -1 for a blank or non-numeric ID box, and an empty content-type list for
 * "all types". Every helper touches named controls, so the constructor's InitializeComponent call
 * must run before SearchOptions is read or set.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Galvitix.Core.Providers.Fotolia;

namespace Galvitix.Core.Client.Controls.SearchOptions
{
    /// <summary>
    /// Interaction logic for FotoliaSearchOptionsControl.xaml
    /// </summary>
    internal partial class FotoliaSearchOptionsControl : ProviderSearchOptionsControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FotoliaSearchOptionsControl"/> class.
        /// </summary>
        public FotoliaSearchOptionsControl()
        {
            // Creates the named controls declared in the XAML; every property below dereferences
            // them.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the search options (gets or sets the controls state).
        /// </summary>
        /// <value>The search options.</value>
        public override Core.Providers.ProviderSearchOptions SearchOptions
        {
            // Returns a fresh object on each read, so later edits to the controls do not change a
            // snapshot already taken. The (bool) casts on IsChecked assume each checkbox is true
            // or false, because a null IsChecked would throw.
            get
            {
                // IsOffensive is the inverse of the adult-filter checkbox: checked (filter on)
                // gives IsOffensive false.
                return new FotoliaSearchOptions
                           {
                               ContentType = ContentType,
                               IsIsolated = (bool) chkIsolated.IsChecked,
                               IsPanoramic = (bool) chkPanoramic.IsChecked,
                               Licenses = Licenses,
                               Order = Order,
                               Orientation = Orientation,
                               IsOffensive = !(bool) chkAdultFilter.IsChecked,
                               Language = SearchLanguage,
                               CreatorId = CreatorId,
                               MediaIdSimilar = MediaIdSimilar,
                               MediaIdSeries = MediaIdSeries
                               

                           };
            }

            set
            {
                FotoliaSearchOptions searchOptions;

                // A null value, or options of another type, falls back to a default
                // FotoliaSearchOptions, so the controls reset to its defaults instead of the cast
                // failing.
                if (value != null && value is FotoliaSearchOptions)
                    searchOptions = (FotoliaSearchOptions) value;
                else
                    searchOptions = new FotoliaSearchOptions();

                ContentType = searchOptions.ContentType;
                chkIsolated.IsChecked = searchOptions.IsIsolated;
                chkPanoramic.IsChecked = searchOptions.IsPanoramic;
                Licenses = searchOptions.Licenses;
                Order = searchOptions.Order;
                Orientation = searchOptions.Orientation;
                // Mirrors the inversion in the getter, so a get followed by a set leaves the
                // filter checkbox unchanged.
                chkAdultFilter.IsChecked = !searchOptions.IsOffensive;
                SearchLanguage = searchOptions.Language;
                CreatorId = searchOptions.CreatorId;
                MediaIdSimilar = searchOptions.MediaIdSimilar;
                MediaIdSeries = searchOptions.MediaIdSeries;
            }
        }

        /// <summary>
        /// Series ID from its text box, with -1 meaning none. Text "123" reads as 123, while "" or
        /// "abc" reads as -1. The setter clears the box for any negative value, so -1 round-trips
        /// to an empty box.
        /// </summary>
        private int MediaIdSeries
        {
            get
            {
                int searchId;

                return int.TryParse(txtSeriesId.Text, out searchId) ? searchId : -1;
            }

            set
            {
                txtSeriesId.Text = value > -1 ? value.ToString() : null;
            }
        }

        /// <summary>
        /// Same -1 convention as MediaIdSeries, applied to the similar-image ID box.
        /// </summary>
        private int MediaIdSimilar
        {
            get
            {
                int searchId;

                return int.TryParse(txtSimilarToImageId.Text, out searchId) ? searchId : -1;
            }

            set
            {
                txtSimilarToImageId.Text = value > -1 ? value.ToString() : null;
            }
        }

        /// <summary>
        /// Content types as a list of the checked boxes. An empty list stands for "all types" in
        /// both directions.
        /// </summary>
        private List<FotoliaContentType> ContentType
        {
            get
            {
                List<FotoliaContentType> contentTypes = new List<FotoliaContentType>();

                if ((bool) chkPhotos.IsChecked)
                    contentTypes.Add(FotoliaContentType.Photo);

                if ((bool)chkIllustration.IsChecked)
                    contentTypes.Add(FotoliaContentType.Illustration);

                if ((bool)chkVector.IsChecked)
                    contentTypes.Add(FotoliaContentType.Vector);

                // Collapses the all-checked state to an empty list. With all three checked the
                // getter returns [], and with only Photo and Vector checked it returns [Photo,
                // Vector]. None checked also yields [], so the "none" and "all" states read the
                // same.
                if (contentTypes.Count == 3) contentTypes.Clear();

                return contentTypes;
            }

            set
            {
                // Clears all three boxes first, so types missing from value end up unchecked.
                chkPhotos.IsChecked = false;
                chkIllustration.IsChecked = false;
                chkVector.IsChecked = false;
               
                // An empty list checks all three boxes, so a panel with nothing checked reads back
                // as all checked after a get and set. value must not be null, because Count is
                // read directly.
                if (value.Count == 0)
                {
                    chkPhotos.IsChecked = true;
                    chkIllustration.IsChecked = true;
                    chkVector.IsChecked = true;
                    return;
                }

             

                if (value.Contains(FotoliaContentType.Photo))
                    chkPhotos.IsChecked = true;

                if (value.Contains(FotoliaContentType.Illustration))
                    chkIllustration.IsChecked = true;

                if (value.Contains(FotoliaContentType.Vector))
                    chkVector.IsChecked = true;
            }
        }

        /// <summary>
        /// Same -1 convention as the other ID boxes, applied to the creator ID box.
        /// </summary>
        private int CreatorId
        {
            get
            {
                int searchId;

                return int.TryParse(txtCreatorId.Text, out searchId) ? searchId : -1;
            }

            set
            {
                txtCreatorId.Text = value > -1 ? value.ToString() : null;
            }
        }

        /// <summary>
        /// The first checked button in the order listed wins. If no button is checked, the getter
        /// returns EnglishUs.
        /// </summary>
        private FotoliaLanguage SearchLanguage
        {
            get
            {
                if ((bool)rdbEnglish.IsChecked)
                    return FotoliaLanguage.EnglishUs;

                if ((bool)rdbFrench.IsChecked)
                    return FotoliaLanguage.French;

                if ((bool)rdbDeutsch.IsChecked)
                    return FotoliaLanguage.German;

                if ((bool)rdbItalian.IsChecked)
                    return FotoliaLanguage.Italian;

                if ((bool)rdbSpanish.IsChecked)
                    return FotoliaLanguage.Spanish;

                if ((bool)rdbJapanese.IsChecked)
                    return FotoliaLanguage.Japanese;

                if ((bool)rdbPortuguese.IsChecked)
                    return FotoliaLanguage.PortuguesePt;

                return FotoliaLanguage.EnglishUs;
            }

            // Unlike Orientation and Order, this setter does not clear the other buttons first; it
            // only sets the matching one to true. A value outside the seven cases changes nothing.
            set
            {
                switch (value)
                {
                    case FotoliaLanguage.EnglishUs:
                        rdbEnglish.IsChecked = true;
                        break;
                    case FotoliaLanguage.French:
                        rdbFrench.IsChecked = true;
                        break;
                    case FotoliaLanguage.German:
                        rdbDeutsch.IsChecked = true;
                        break;
                    case FotoliaLanguage.Italian:
                        rdbItalian.IsChecked = true;
                        break;
                    case FotoliaLanguage.Spanish:
                        rdbSpanish.IsChecked = true;
                        break;
                    case FotoliaLanguage.Japanese:
                        rdbJapanese.IsChecked = true;
                        break;
                    case FotoliaLanguage.PortuguesePt:
                        rdbPortuguese.IsChecked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Licenses are gathered in the fixed order L, XL, XXL, XXXL, X. There is no collapse here,
        /// so none checked gives an empty list and all checked gives all five values.
        /// </summary>
        private List<FotoliaLicense> Licenses
        {
            get
            {
                List<FotoliaLicense> licenses = new List<FotoliaLicense>();

                if ((bool)chkLLicense.IsChecked)
                    licenses.Add(FotoliaLicense.L);

                if ((bool)chkXlLicense.IsChecked)
                    licenses.Add(FotoliaLicense.XL);

                if ((bool)chkXxlLicense.IsChecked)
                    licenses.Add(FotoliaLicense.XXL);

                if ((bool)chkXxxlLicense.IsChecked)
                    licenses.Add(FotoliaLicense.XXXL);

                if ((bool)chkXLicense.IsChecked)
                    licenses.Add(FotoliaLicense.X);

                return licenses;
            }

            set
            {
                // Clears all five boxes first, so the result reflects only value. A value listed
                // twice checks its box once, and values without a checkbox are ignored.
                chkLLicense.IsChecked = false;
                chkXlLicense.IsChecked = false;
                chkXxlLicense.IsChecked = false;
                chkXxxlLicense.IsChecked = false;
                chkXLicense.IsChecked = false;
                
                if (value.Contains(FotoliaLicense.L))
                    chkLLicense.IsChecked = true;

                if (value.Contains(FotoliaLicense.XL))
                    chkXlLicense.IsChecked = true;

                if (value.Contains(FotoliaLicense.XXL))
                    chkXxlLicense.IsChecked = true;

                if (value.Contains(FotoliaLicense.XXXL))
                    chkXxxlLicense.IsChecked = true;

                if (value.Contains(FotoliaLicense.X))
                    chkXLicense.IsChecked = true;
            }
        }

        /// <summary>
        /// The first checked button among Horizontal, Vertical and All wins. If none is checked,
        /// the getter falls back to All.
        /// </summary>
        private FotoliaOrientation Orientation
        {
            get
            {
                if ((bool) rdbHorizontal.IsChecked)
                    return FotoliaOrientation.Horizontal;

                if ((bool) rdbVertical.IsChecked)
                    return FotoliaOrientation.Vertical;

                if ((bool)rdbAll.IsChecked)
                    return FotoliaOrientation.All;

                return FotoliaOrientation.All;
            }

            set
            {
                // Clears all three buttons before checking one. A value that matches no case
                // leaves all three unchecked, which the getter then reads as All.
                rdbHorizontal.IsChecked = false;
                rdbVertical.IsChecked = false;
                rdbAll.IsChecked = false;
                switch (value)
                {
                    case FotoliaOrientation.Horizontal:
                        rdbHorizontal.IsChecked = true;
                        break;
                    case FotoliaOrientation.Vertical:
                        rdbVertical.IsChecked = true;
                        break;
                    case FotoliaOrientation.All:
                        rdbAll.IsChecked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// The first checked button wins, and if none is checked the getter falls back to
        /// Relevance. The popularity button maps to FotoliaOrder.Views.
        /// </summary>
        private FotoliaOrder Order
        {
            get
            {
                if ((bool) rdbRelevance.IsChecked)
                    return FotoliaOrder.Relevance;

                if ((bool) rdbCreationDate.IsChecked)
                    return FotoliaOrder.Creation;

                if ((bool) rdbPrice.IsChecked)
                    return FotoliaOrder.Price;

                if ((bool) rdbDownloads.IsChecked)
                    return FotoliaOrder.Downloads;

                if ((bool) rdbPopularity.IsChecked)
                    return FotoliaOrder.Views;

                return FotoliaOrder.Relevance;
            }

            set
            {
                // Clears all five buttons so that at most one stays checked. An unmatched value
                // leaves none checked, which the getter reads back as Relevance.
                rdbRelevance.IsChecked = false;
                rdbCreationDate.IsChecked = false;
                rdbPrice.IsChecked = false;
                rdbDownloads.IsChecked = false;
                rdbPopularity.IsChecked = false;
                switch (value)
                {
                    case FotoliaOrder.Relevance:
                        rdbRelevance.IsChecked = true;
                        break;
                    case FotoliaOrder.Creation:
                        rdbCreationDate.IsChecked = true;
                        break;
                    case FotoliaOrder.Price:
                        rdbPrice.IsChecked = true;
                        break;
                    case FotoliaOrder.Downloads:
                        rdbDownloads.IsChecked = true;
                        break;
                    // The Views value is shown through the popularity button, matching the mapping
                    // in the getter.
                    case FotoliaOrder.Views:
                        rdbPopularity.IsChecked = true;
                        break;
                }
            }
        }
    }
}
