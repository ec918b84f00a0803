/*
 * Maps YahooSearchOptions to and from the form: a site text box, an adult-filter check box and
 * three radio-button groups for match type, file format and coloration. Reading SearchOptions
 * builds a new YahooSearchOptions from the controls' current state. Assigning it pushes the values
 * into the controls and uses a default YahooSearchOptions when given null. Each radio-backed
 * private property clears its whole group before checking one button. Its getter tests the buttons
 * in order and falls back to a default when none is checked.
 */
using Galvitix.Core.Providers;
using Galvitix.Core.Providers.Yahoo;
using System.Windows;
using System.Windows.Controls;

namespace Galvitix.Core.Client.Controls.SearchOptions
{
    internal partial class YahooSearchOptionsControl : ProviderSearchOptionsControl
    {
        #region Constructor

        public YahooSearchOptionsControl()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Properties

        public override ProviderSearchOptions SearchOptions
        {
            get
            {
                // A new object on every read, so later edits in the form do not change an object
                // returned earlier.
                return new YahooSearchOptions
                {
                    Site = this.txtSite.Text,
                    IsAdultOk = this.IsAdultOk,
                    SearchType = this.SearchType,
                    Format = this.Format,
                    Coloration = this.Coloration
                };
            }
            set
            {
                // The "as" cast also yields null for another provider's options type, so those are
                // replaced by defaults too.
                var yahooSearchOptions = value as YahooSearchOptions;

                if (yahooSearchOptions == null)
                {
                    yahooSearchOptions = new YahooSearchOptions();
                }

                this.txtSite.Text = yahooSearchOptions.Site;
                this.IsAdultOk = yahooSearchOptions.IsAdultOk;
                this.SearchType = yahooSearchOptions.SearchType;
                this.Format = yahooSearchOptions.Format;
                this.Coloration = yahooSearchOptions.Coloration;
            }
        }

        /// <summary>
        /// The check box is a filter, so its meaning is inverted: checked means adult content is
        /// not allowed. IsChecked.Value throws InvalidOperationException if the box is left in the
        /// indeterminate (null) state.
        /// </summary>
        private bool IsAdultOk
        {
            get
            {
                return !this.chkAdultFilter.IsChecked.Value;
            }
            set
            {
                this.chkAdultFilter.IsChecked = !value;
            }
        }

        /// <summary>
        /// The first checked button wins. If none is checked, the getter returns All.
        /// </summary>
        private YahooSearchType SearchType
        {
            get
            {
                if (this.rdbAllWords.IsChecked.Value)
                {
                    return YahooSearchType.All;
                }
                else if (this.rdbAnyWord.IsChecked.Value)
                {
                    return YahooSearchType.Any;
                }
                else if (this.rdbExactPhrase.IsChecked.Value)
                {
                    return YahooSearchType.Phrase;
                }
                else
                {
                    return YahooSearchType.All;
                }
            }
            set
            {
                // Clearing all three first leaves at most one checked. A value missing from the
                // switch leaves none checked, which the getter then reads back as All.
                this.rdbAllWords.IsChecked = false;
                this.rdbAnyWord.IsChecked = false;
                this.rdbExactPhrase.IsChecked = false;

                switch (value)
                {
                    case YahooSearchType.All:
                        this.rdbAllWords.IsChecked = true;
                        break;
                    case YahooSearchType.Any:
                        this.rdbAnyWord.IsChecked = true;
                        break;
                    case YahooSearchType.Phrase:
                        this.rdbExactPhrase.IsChecked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// If no coloration button is checked, the getter returns Any.
        /// </summary>
        private YahooColoration Coloration
        {
            get
            {
                if (this.rdbAnyColor.IsChecked.Value)
                {
                    return YahooColoration.Any;
                }
                else if (this.rdbBlackAndWhite.IsChecked.Value)
                {
                    return YahooColoration.BlackAndWhite;
                }
                else if (this.rdbFullColor.IsChecked.Value)
                {
                    return YahooColoration.Color;
                }
                else
                {
                    return YahooColoration.Any;
                }
            }
            set
            {
                // Clearing all three first means the switch leaves only the matching button
                // checked.
                this.rdbAnyColor.IsChecked = false;
                this.rdbBlackAndWhite.IsChecked = false;
                this.rdbFullColor.IsChecked = false;

                switch (value)
                {
                    case YahooColoration.Any:
                        this.rdbAnyColor.IsChecked = true;
                        break;
                    case YahooColoration.BlackAndWhite:
                        this.rdbBlackAndWhite.IsChecked = true;
                        break;
                    case YahooColoration.Color:
                        this.rdbFullColor.IsChecked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// The getter tests five buttons in order, and returns Any when none is checked.
        /// </summary>
        private YahooFormat Format
        {
            get
            {
                if (this.rdbAnyFileType.IsChecked.Value)
                {
                    return YahooFormat.Any;
                }
                else if (this.rdbJpg.IsChecked.Value)
                {
                    return YahooFormat.Jpeg;
                }
                else if (this.rdbGif.IsChecked.Value)
                {
                    return YahooFormat.Gif;
                }
                else if (this.rdbPng.IsChecked.Value)
                {
                    return YahooFormat.Png;
                }
                else if (this.rdbBmp.IsChecked.Value)
                {
                    return YahooFormat.Bmp;
                }
                else
                {
                    return YahooFormat.Any;
                }
            }
            set
            {
                // All five buttons are cleared before the switch checks the one matching value.
                this.rdbAnyFileType.IsChecked = false;
                this.rdbJpg.IsChecked = false;
                this.rdbGif.IsChecked = false;
                this.rdbPng.IsChecked = false;
                this.rdbBmp.IsChecked = false;

                switch (value)
                {
                    case YahooFormat.Any:
                        this.rdbAnyFileType.IsChecked = true;
                        break;
                    case YahooFormat.Jpeg:
                        this.rdbJpg.IsChecked = true;
                        break;
                    case YahooFormat.Gif:
                        this.rdbGif.IsChecked = true;
                        break;
                    case YahooFormat.Png:
                        this.rdbPng.IsChecked = true;
                        break;
                    case YahooFormat.Bmp:
                        this.rdbBmp.IsChecked = true;
                        break;
                }
            }
        }

        #endregion
    }
}
