/*
 * Lets the user pick a preset for searching across all providers, reorder and enable providers,
 * keep named custom presets, and open one provider's own options panel. The shared state is the
 * preset radio buttons, the provider list m_providers bound to lbSources, and the custom preset
 * dictionary. Most edits to the list switch the preset to Custom first. The SearchOptions property
 * packs this state into an AllProviderSearchOptions and unpacks one back into the controls.
 * Opening a provider's panel fades the main stack out and the panel in. Back copies the panel's
 * options into the list and reverses the fades.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Galvitix.Core.Logging;
using Galvitix.Core.Providers;
using Galvitix.Core.Providers.All;
using Galvitix.Core.Serialization;
using Galvitix.Core.Utils;
using Galvitix.Core.Web.WebService.Logs;
using System.Windows.Media.Animation;
using log4net;


namespace Galvitix.Core.Client.Controls.SearchOptions
{
    internal partial class AllProviderSearchOptionsControl
    {
        #region fields

        /// <summary>
        /// Length in milliseconds of every fade in and fade out.
        /// </summary>
        private const double ANIMATION_DURATION  = 300;

        /// <summary>
        /// Both animations are reused; each Completed handler attached for a fade detaches itself,
        /// so only the handler for the current fade runs.
        /// </summary>
        private readonly DoubleAnimation m_showAnimation = new DoubleAnimation(1, new Duration(TimeSpan.FromMilliseconds(ANIMATION_DURATION)));
        private readonly DoubleAnimation m_hideAnimation = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(ANIMATION_DURATION)));

        /// <summary>
        /// The provider list shown in lbSources; it is replaced with a new list whenever a
        /// non-custom preset or a saved custom preset is loaded.
        /// </summary>
        private SerializableList<ProviderSettings> m_providers;
        
        /// <summary>
        /// Saved custom presets keyed by name; the lists are cloned on save and on load, so edits
        /// to m_providers do not reach them.
        /// </summary>
        private SerializableDictionary <string, SerializableList<ProviderSettings>> m_customPresets;

        /// <summary>
        /// Type of the provider whose options panel is open; set to null when the panel closes.
        /// </summary>
        private ProviderType m_searchOptionsControlProviderType;

        /// <summary>
        /// The open provider options panel, or null when none is open.
        /// </summary>
        private IProviderSearchOptionsControl m_searchOptionsControl;

        #endregion

        #region Control implementation

        public AllProviderSearchOptionsControl()
        {
            InitializeComponent();
        }

        #endregion

        #region ProviderSearchOptionsControl overrides

        public override ProviderSearchOptions SearchOptions
        {
            get
            {
                var searchOptions = new AllProviderSearchOptions();

                // A non-custom preset returns a fresh factory list, so the getter ignores the
                // items shown in lbSources.
                if (SearchPreset != AllProviderSearchPreset.Custom)
                {
                    searchOptions.Providers = AllProviderSearchPresetFactory.GetProviderSettings(SearchPreset);
                }
                else
                {
                    // In Custom mode m_providers is rebuilt in the listbox's current order; the
                    // entries are the same objects, not clones.
                    m_providers = new SerializableList<ProviderSettings>();
                    foreach (ProviderSettings provider in lbSources.ItemsSource)
                    {
                        m_providers.Add(provider);
                    }
                    searchOptions.Providers = m_providers;
                }
                
                searchOptions.SearchPreset = SearchPreset;
                searchOptions.CustomPresets = m_customPresets;
                searchOptions.SelectedCustomPreset = cboCustomPresets.SelectedItem == null ? null : cboCustomPresets.SelectedItem.ToString();

                if (m_searchOptionsControl != null)
                {
                    // The open panel's current options are written into the matching provider
                    // entry. First throws InvalidOperationException if no entry has that type.
                    searchOptions.Providers.First(p => p.ProviderType.Equals(m_searchOptionsControlProviderType)).SearchOptions = m_searchOptionsControl.SearchOptions;
                }
                
                return searchOptions;
            }
            set
            {
                AllProviderSearchOptions searchOptions;
                
                // A null value or another options type falls back to new default
                // AllProviderSearchOptions.
                if (value != null && value is AllProviderSearchOptions)
                {
                    searchOptions = (AllProviderSearchOptions)value;
                }
                else
                {
                    searchOptions = new AllProviderSearchOptions();
                }
                
                m_providers = searchOptions.Providers;
                m_customPresets = searchOptions.CustomPresets;
                // Order matters: for any preset but Custom, the SearchPreset setter replaces the
                // providers just assigned with the factory list, so the stored list only survives
                // under Custom.
                SearchPreset = searchOptions.SearchPreset;

                lbSources.ItemsSource = m_providers;
                // The combo gets a snapshot of the keys, so every change to the dictionary rebinds
                // it.
                cboCustomPresets.ItemsSource = m_customPresets.Keys.ToList();
                cboCustomPresets.SelectedItem = searchOptions.SelectedCustomPreset;

                if (m_searchOptionsControl != null)
                {
                    // An already open panel is refreshed from the matching provider entry.
                    m_searchOptionsControl.SearchOptions =
                        m_providers.First(p => p.ProviderType.Equals(m_searchOptionsControlProviderType)).SearchOptions;
                }
            }
        }
        
        #endregion

        #region private methods

        /// <summary>
        /// Returns the first checked radio in a fixed order, or Default if none is checked. Each
        /// IsChecked must be true or false, because Value throws on null.
        /// </summary>
        private AllProviderSearchPreset SearchPreset
        {
            get
            {
                if (rdbDefault.IsChecked.Value)
                {
                    return AllProviderSearchPreset.Default;
                }
                if (rdbSafeSearchOff.IsChecked.Value)
                {
                    return AllProviderSearchPreset.SafeSearchOff;
                }
                if (rdbLargeImages.IsChecked.Value)
                {
                    return AllProviderSearchPreset.LargeSizes;
                }
                if (rdbWallpapers.IsChecked.Value)
                {
                    return AllProviderSearchPreset.Wallpaper;
                }
                if (rdbMicrostock.IsChecked.Value)
                {
                    return AllProviderSearchPreset.Microstock;
                }
                if (rdbCreativeCommons.IsChecked.Value)
                {
                    return AllProviderSearchPreset.CreativeCommons;
                }
                else if (rdbCustom.IsChecked.Value)
                {
                    return AllProviderSearchPreset.Custom;
                }
                else
                {
                    return AllProviderSearchPreset.Default;
                }
            }

            set
            {
                // Non-custom presets load their factory list before the radio is checked. Custom
                // keeps the current list so the user's edits stay.
                if (value != AllProviderSearchPreset.Custom)
                {
                    m_providers = AllProviderSearchPresetFactory.GetProviderSettings(value);
                    lbSources.ItemsSource = m_providers;
                }

                switch (value)
                {
                    case AllProviderSearchPreset.Default:
                        rdbDefault.IsChecked = true;
                        break;
                    case AllProviderSearchPreset.SafeSearchOff:
                        rdbSafeSearchOff.IsChecked = true;
                        break;
                    case AllProviderSearchPreset.LargeSizes:
                        rdbLargeImages.IsChecked = true;
                        break;
                    case AllProviderSearchPreset.Wallpaper:
                        rdbWallpapers.IsChecked = true;
                        break;
                    case AllProviderSearchPreset.Microstock:
                        rdbMicrostock.IsChecked = true;
                        break;
                    case AllProviderSearchPreset.CreativeCommons:
                        rdbCreativeCommons.IsChecked = true;
                        break;
                    case AllProviderSearchPreset.Custom:
                        rdbCustom.IsChecked = true;
                        break;
                    default:
                        rdbDefault.IsChecked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Leaves the buttons unchanged on an empty list. Example: with 4 items and index 3
        /// selected, Up is enabled and Down is disabled. With no selection (index -1) and at least
        /// two items, both buttons end up enabled, and the click handlers then return on the null
        /// selection.
        /// </summary>
        private void EnableDisaleMoveUpDownButtons()
        {
            if (lbSources.Items.Count == 0)
            {
                return;
            }

            if (lbSources.Items.Count == 1)
            {
                btnMoveUp.IsEnabled = false;
                btnMoveDown.IsEnabled = false;
                return;
            }

            if (lbSources.SelectedIndex == 0)
            {
                btnMoveUp.IsEnabled = false;
                btnMoveDown.IsEnabled = true;
                return;
            }
            if (lbSources.SelectedIndex == lbSources.Items.Count - 1)
            {
                btnMoveUp.IsEnabled = true;
                btnMoveDown.IsEnabled = false;
                return;
            }

            btnMoveUp.IsEnabled = true;
            btnMoveDown.IsEnabled = true;
        }

        private void SwitchIndexes(int index1, int index2)
        {
            // Switches to Custom before the swap, so the moved order is kept rather than reset by
            // a preset.
            if (SearchPreset != AllProviderSearchPreset.Custom)
            {
                cboCustomPresets.SelectedItem = null;
                SearchPreset = AllProviderSearchPreset.Custom;
            }
            // Only indexes past the end are rejected. Example: with 3 providers, moving index 2
            // down asks for index 3 and returns without a swap.
            if (index1 >= m_providers.Count || index2 >= m_providers.Count)
            {
                return;
            }

            // The selection is cleared and restored around the in-place swap so it follows the
            // moved provider. Example: [A,B,C] with B selected, swapping 1 and 0, gives [B,A,C]
            // with B selected at index 0.
            object selectedItem = lbSources.SelectedItem;
            lbSources.SelectedItem = null;

            var temp = m_providers[index1];
            m_providers[index1] = m_providers[index2];
            m_providers[index2] = temp;

            lbSources.ItemsSource = m_providers;
            lbSources.SelectedItem = selectedItem;
            lbSources.Focus();
            // The list is mutated in place and rebound as the same instance, so Refresh is needed
            // to redraw the rows.
            lbSources.Items.Refresh();
        }

        #endregion

        #region event handlers

        private void lbSources_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Keeps the move buttons in step with the selected row.
            EnableDisaleMoveUpDownButtons();
        }

        private void btnMoveUp_Click(object sender, RoutedEventArgs e)
        {
            if (lbSources.SelectedItem == null)
            {
                return;
            }
            // Moving up swaps the selected row with the one before it; moving down swaps it with
            // the one after.
            SwitchIndexes(lbSources.SelectedIndex, lbSources.SelectedIndex - 1);
        }

        private void btnMoveDown_Click(object sender, RoutedEventArgs e)
        {
            if (lbSources.SelectedItem == null)
            {
                return;
            }
            SwitchIndexes(lbSources.SelectedIndex, lbSources.SelectedIndex + 1);
        }

        private void SearchPreset_Checked(object sender, RoutedEventArgs e)
        {
            // A non-custom radio loads its factory list. Custom leaves the current list as it is,
            // and rdbCustom_Click loads a saved preset separately.
            if (SearchPreset != AllProviderSearchPreset.Custom)
            {
                m_providers = AllProviderSearchPresetFactory.GetProviderSettings(SearchPreset);
                lbSources.ItemsSource = m_providers;
            }
        }

        private void lbSources_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse press on the list switches to Custom and keeps the current entries for
            // editing. Unlike the other edit paths, it leaves the combo selection as it is.
            SearchPreset = AllProviderSearchPreset.Custom;
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Toggling a provider switches to Custom and clears the combo selection, so the edited
            // list is no longer tied to a saved preset name.
            if (SearchPreset != AllProviderSearchPreset.Custom)
            {
                cboCustomPresets.SelectedItem = null;
                SearchPreset = AllProviderSearchPreset.Custom;
            }
        }

        private void CustomizeProvider_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement item = sender as FrameworkElement;
            if (item == null)
            {
                return;
            }

            if (SearchPreset != AllProviderSearchPreset.Custom)
            {
                cboCustomPresets.SelectedItem = null;
                SearchPreset = AllProviderSearchPreset.Custom;
            }

            // The clicked element's Tag must hold a ProviderType, or the cast throws.
            m_searchOptionsControlProviderType = (ProviderType)item.Tag;
            // If the factory returns null, no panel opens, but the preset has already been
            // switched to Custom.
            m_searchOptionsControl = ProvidersFactory.GetProviderSearchOptionsControl(m_searchOptionsControlProviderType);

            if (m_searchOptionsControl != null)
            {
                // The panel starts from the provider entry's options. The Search and
                // ResetSearchOptions handlers are detached again when the panel closes.
                m_searchOptionsControl.SearchOptions = m_providers.First(p => p.ProviderType.Equals(m_searchOptionsControlProviderType)).SearchOptions;
                m_searchOptionsControl.Search += SearchOptionsControl_Search;
                m_searchOptionsControl.ResetSearchOptions += SearchOptionsControl_ResetSearchOptions;

                userControlProviderSearchOptionsControl.Content = m_searchOptionsControl;

                // Completed is attached before the fade starts; the handler swaps the stacks once
                // the main stack reaches opacity 0.
                m_hideAnimation.Completed += AllProviderHideAnimation_Completed;
                stackAllProviderSearchOptionsControl.BeginAnimation(OpacityProperty, m_hideAnimation);
            }
        }

        private void SearchOptionsControl_Search()
        {
            // Forwards the open panel's search request to this control's own Search event.
            FireSearchEvent();
        }

        private void AllProviderHideAnimation_Completed(object sender, EventArgs e)
        {
            // Detaches at once because Back_Click reuses m_hideAnimation with a different handler.
            m_hideAnimation.Completed -= AllProviderHideAnimation_Completed;

            stackAllProviderSearchOptionsControl.Visibility = Visibility.Collapsed;
            stackControlProviderSearchOptionsControl.Visibility = Visibility.Visible;
            stackControlProviderSearchOptionsControl.BeginAnimation(OpacityProperty, m_showAnimation);

            // Sets the control title to the provider whose panel is now shown.
            FireChangeControlTitleEvent(m_searchOptionsControlProviderType);
        }

        private void SearchOptionsControl_ResetSearchOptions()
        {
            // Reset loads fresh defaults from the factory and writes them into the provider entry,
            // so the reset also holds after Back and in SearchOptions reads.
            m_searchOptionsControl.SearchOptions = ProvidersFactory.GetProviderSearchOptions(
                m_searchOptionsControlProviderType);
            m_providers.First(p => p.ProviderType.Equals(m_searchOptionsControlProviderType)).SearchOptions = m_searchOptionsControl.SearchOptions;
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            // Needs an open panel: its options are saved into the provider entry before the fade
            // out begins.
            m_providers.First(p => p.ProviderType.Equals(m_searchOptionsControlProviderType)).SearchOptions = m_searchOptionsControl.SearchOptions;

            m_hideAnimation.Completed += ProviderSearchOptionsControlHideAnimation_Completed;
            stackControlProviderSearchOptionsControl.BeginAnimation(OpacityProperty, m_hideAnimation);
        }

        private void ProviderSearchOptionsControlHideAnimation_Completed(object sender, EventArgs e)
        {
            m_hideAnimation.Completed -= ProviderSearchOptionsControlHideAnimation_Completed;
            // The teardown removes the content, detaches the handlers and nulls the fields. After
            // that, the SearchOptions getter and setter no longer touch a panel.
            userControlProviderSearchOptionsControl.Content = null;
            
            if (m_searchOptionsControl != null)
            {
                m_searchOptionsControl.ResetSearchOptions -= SearchOptionsControl_ResetSearchOptions;
                m_searchOptionsControl.Search -= SearchOptionsControl_Search;
                m_searchOptionsControl = null;
            }

            m_searchOptionsControlProviderType = null;

            stackControlProviderSearchOptionsControl.Visibility = Visibility.Collapsed;
            stackAllProviderSearchOptionsControl.Visibility = Visibility.Visible;
            stackAllProviderSearchOptionsControl.BeginAnimation(OpacityProperty, m_showAnimation);

            // Sets the title back to the all-provider type.
            FireChangeControlTitleEvent(new ProviderType(typeof(AllProvider)));
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is prefilled with the combo's text and given the existing names. Cancel
            // or a blank name returns without saving.
            string currentPresetName = cboCustomPresets.Text;

            var control = new SaveCustomSearchPresetControl(m_customPresets.Keys.ToList(), currentPresetName);
            var messageBox = new MessageBox(control, "save preset", MessageBoxButton.OkCancel, "Save", "Cancel");
            messageBox.MaskOtherControls();
            MessageBoxResult messageBoxResult = messageBox.Show();
            messageBox.UnmaskOtherControls();
            messageBox.Dispose();
            if (messageBoxResult != MessageBoxResult.Ok)
            {
                return;
            }

            string presetName = control.PresetName;
            if (StringUtil.IsWhitespaceOrNullOrBlank(presetName))
            {
                return;
            }

            // Each provider is cloned, so later edits to the shown list do not change the saved
            // preset.
            var providers = new SerializableList<ProviderSettings>();
            foreach (ProviderSettings provider in m_providers)
            {
                providers.Add(provider.Clone());
            }
            

            // Saving under an existing name replaces that preset's list.
            if (m_customPresets.ContainsKey(presetName))
            {
                m_customPresets[presetName] = providers;
            }
            else
            {
                m_customPresets.Add(presetName, providers);
            }

            // Rebinds the combo to the new key set and selects the saved name.
            cboCustomPresets.ItemsSource = m_customPresets.Keys.ToList();
            cboCustomPresets.SelectedItem = presetName;

            new LogSearchOptionsPresetSaved().ExecuteBulk();
        }

        private void cboCustomPresets_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A combo choice replaces the list only in Custom mode; under a fixed preset the list
            // is left alone.
            if (SearchPreset == AllProviderSearchPreset.Custom)
            {
                SetCustomPresetOnProvidersList();
            }
        }

        private void SetCustomPresetOnProvidersList()
        {
            // Returns without change when nothing is selected, the name is blank, or no preset has
            // that name.
            if (cboCustomPresets.SelectedItem == null ||
                StringUtil.IsWhitespaceOrNullOrBlank(cboCustomPresets.SelectedItem.ToString()) ||
                !m_customPresets.ContainsKey(cboCustomPresets.SelectedItem.ToString()))
            {
                return;
            }

            // Loads clones, so edits to the shown list do not alter the stored preset until it is
            // saved again.
            var providers = new SerializableList<ProviderSettings>();
            foreach (ProviderSettings provider in m_customPresets[cboCustomPresets.SelectedItem.ToString()])
            {
                providers.Add(provider.Clone());
            }
            m_providers = providers;

            lbSources.ItemsSource = m_providers;
        }

        private void cboCustomPresets_DropDownOpened(object sender, EventArgs e)
        {
            // Returns when already in Custom mode, so opening the drop-down does not reload the
            // saved preset and discard unsaved edits.
            if (SearchPreset == AllProviderSearchPreset.Custom)
            {
                return;
            }

            // From a fixed preset, opening the drop-down switches to Custom and loads the selected
            // saved preset, if there is one.
            rdbCustom.IsChecked = true;
            SetCustomPresetOnProvidersList();
        }

        private void rdbCustom_Click(object sender, RoutedEventArgs e)
        {
            // Loads the selected saved preset; with none selected, the current list is kept.
            SetCustomPresetOnProvidersList();
        }

        private void DeletePreset_Click(object sender, RoutedEventArgs e)
        {
            string whatToDelete = null;
            if (sender is FrameworkElement)
            {
                // The clicked element's Tag carries the preset name.
                whatToDelete = ((FrameworkElement)sender).Tag.ToString();
            }
            
            if (whatToDelete == null)
            {
                return;
            }
            
            var control = new DeleteCustomPresetControl(whatToDelete);
            var messageBox = new MessageBox(control, "delete preset", MessageBoxButton.OkCancel, "Delete", "Cancel");
            messageBox.MaskOtherControls();
            MessageBoxResult messageBoxResult = messageBox.Show();
            messageBox.UnmaskOtherControls();
            messageBox.Dispose();
            if (messageBoxResult != MessageBoxResult.Ok)
            {
                return;
            }

            // After confirming, an unknown name is ignored; otherwise the preset is removed and
            // the combo rebound.
            if (m_customPresets.ContainsKey(whatToDelete))
            {
                m_customPresets.Remove(whatToDelete);
                cboCustomPresets.ItemsSource = m_customPresets.Keys.ToList();
            }
        }

        private void RenamePreset_Click(object sender, RoutedEventArgs e)
        {
            string whatToRename = null;
            if (sender is FrameworkElement)
            {
                whatToRename = ((FrameworkElement)sender).Tag.ToString();
            }

            if (whatToRename == null)
            {
                return;
            }

            var control = new RenameCustomPresetControl(whatToRename);
            var messageBox = new MessageBox(control, "rename preset", MessageBoxButton.OkCancel, "Rename", "Cancel");
            messageBox.MaskOtherControls();
            MessageBoxResult messageBoxResult = messageBox.Show();
            messageBox.UnmaskOtherControls();
            messageBox.Dispose();
            if (messageBoxResult != MessageBoxResult.Ok)
            {
                return;
            }

            // Renames only when the old name exists and the new one is free. The same list object
            // moves under the new key. Example: "a" to "b" adds "b" with a's list, then removes
            // "a".
            if (m_customPresets.ContainsKey(whatToRename) && !m_customPresets.ContainsKey(control.NewName))
            {
                m_customPresets.Add(control.NewName, m_customPresets[whatToRename]);
                m_customPresets.Remove(whatToRename);
                cboCustomPresets.ItemsSource = m_customPresets.Keys.ToList();
            }
        }

        private void chkSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Select-all switches to Custom first, then gives every entry in the current list the
            // checkbox's state.
            if (SearchPreset != AllProviderSearchPreset.Custom)
            {
                cboCustomPresets.SelectedItem = null;
                SearchPreset = AllProviderSearchPreset.Custom;    
            }
            
            bool selectAll = chkSelectAll.IsChecked.Value;

            foreach (ProviderSettings provider in m_providers)
            {
                provider.IsEnabled = selectAll;
            }
        }

        #endregion
    }
}
