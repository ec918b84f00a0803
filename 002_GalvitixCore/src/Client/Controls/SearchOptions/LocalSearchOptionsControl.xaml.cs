/*
 * A WPF panel that moves local search settings between its input controls and a LocalSearchOptions
 * object. Reading SearchOptions parses the current text of each box into a new options object, and
 * assigning SearchOptions writes an options object back into the boxes, checkbox and date pickers.
 * The date-picker handlers keep each date text box in step with its picker, and the Browse button
 * fills the folder box from a WinForms folder dialog.
 */
using System;
using Galvitix.Core.Client.Controls.DateControls;
using Galvitix.Core.Providers;
using Galvitix.Core.Providers.Local;
using Galvitix.Core.Utils;
using System.Windows;
using System.Windows.Controls;
using Forms = System.Windows.Forms;

namespace Galvitix.Core.Client.Controls.SearchOptions
{
    internal partial class LocalSearchOptionsControl : ProviderSearchOptionsControl
    {
        public LocalSearchOptionsControl()
        {
            InitializeComponent();
        }
        
        #region Helpers

        /// <summary>
        /// Each read builds a new object from the controls' current text, so edits made after a
        /// read are not seen by an earlier result. The getter reads IsChecked.Value, so the
        /// checkbox must hold true or false: reading Value of a null nullable bool throws.
        /// </summary>
        public override ProviderSearchOptions SearchOptions
        {
            get
            {
                var retValue = new LocalSearchOptions
                {
                    Folder = this.txtFolder.Text,
                    SearchSubfolders = this.chkSearchSubFolders.IsChecked.Value,
                    MinWidth = ParseUtil.StringToInt(this.txtMinWidth.Text),
                    MaxWidth = ParseUtil.StringToInt(this.txtMaxWidth.Text),
                    MinHeight = ParseUtil.StringToInt(this.txtMinHeight.Text),
                    MaxHeight = ParseUtil.StringToInt(this.txtMaxHeight.Text),
                    MinFileSize = ParseUtil.StringToInt(this.txtMinFileSize.Text),
                    MaxFileSize = ParseUtil.StringToInt(this.txtMaxFileSize.Text),
                    MinModifyDate = ParseUtil.StringToDateTime(this.txtModifiedAfter.Text),
                    MaxModifyDate = ParseUtil.StringToDateTime(this.txtModifiedBefore.Text)
                };
                return retValue;
            }
            set
            {
                LocalSearchOptions options;
                // Null, or options of any other provider type, fall back to a default
                // LocalSearchOptions, so the controls are always reset to something consistent.
                if (value != null && value is LocalSearchOptions)
                {
                    options = (LocalSearchOptions)value;
                }
                else
                {
                    options = new LocalSearchOptions();
                }
                this.txtFolder.Text = options.Folder;
                // The tooltip text is kept equal to the folder text here and in Browse_Click, so
                // both places must be changed together.
                this.txtFolderToolTip.Text = options.Folder;
                this.chkSearchSubFolders.IsChecked = options.SearchSubfolders;
                this.txtMinWidth.Text = options.MinWidth.ToString();
                this.txtMaxWidth.Text = options.MaxWidth.ToString();
                this.txtMinHeight.Text = options.MinHeight.ToString();
                this.txtMaxHeight.Text = options.MaxHeight.ToString();
                this.txtMinFileSize.Text = options.MinFileSize.ToString();
                this.txtMaxFileSize.Text = options.MaxFileSize.ToString();
                // A null date clears the text box, and the picker receives the same nullable
                // value, so the text box and the picker agree after the assignment.
                this.txtModifiedAfter.Text = options.MinModifyDate == null ? null : options.MinModifyDate.Value.ToShortDateString();
                this.dateModifiedAfter.Value = options.MinModifyDate;
                this.txtModifiedBefore.Text = options.MaxModifyDate == null ? null : options.MaxModifyDate.Value.ToShortDateString();
                this.dateModifiedBefore.Value = options.MaxModifyDate;
            }
        }

        #endregion;

        #region Handlers

        /// <summary>
        /// Both date handlers copy the picker's new value into its text box as a short date, or
        /// clear the box when the value becomes null.
        /// </summary>
        private void dateModifiedAfter_ValueChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            this.txtModifiedAfter.Text = e.NewValue == null ? null : e.NewValue.Value.ToShortDateString();
        }

        private void dateModifiedBefore_ValueChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            this.txtModifiedBefore.Text = e.NewValue == null ? null : e.NewValue.Value.ToShortDateString();
        }

        /// <summary>
        /// Clicking the date area only opens the picker's drop-down; the chosen value then reaches
        /// the text box through the ValueChanged handler.
        /// </summary>
        private void ModifiedAfter_Click(object sender, RoutedEventArgs e)
        {
            this.dateModifiedAfter.IsDropDownOpen = true;
        }

        private void ModifiedBefore_Click(object sender, RoutedEventArgs e)
        {
            this.dateModifiedBefore.IsDropDownOpen = true;
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            // The dialog opens at the folder currently typed in the box and hides the new-folder
            // button.
            var folderBrowser = new Forms.FolderBrowserDialog
            {
                Description = "Select folder to search picture from:",
                ShowNewFolderButton = false,
                SelectedPath = this.txtFolder.Text
            };

            var result = folderBrowser.ShowDialog();
            // Only OK updates the folder; on any other result the box keeps its previous text.
            if (result == Forms.DialogResult.OK)
            {
                this.txtFolder.Text = folderBrowser.SelectedPath;
                this.txtFolderToolTip.Text = this.txtFolder.Text;
            }
        }

        #endregion;
    }
}
