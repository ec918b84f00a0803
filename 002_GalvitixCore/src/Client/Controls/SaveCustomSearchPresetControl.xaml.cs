/*
 * Lets the user pick an existing preset name from a combo box or type a new one. The box starts
 * with the current preset when that has visible text, and PresetName reads back the choice.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Client.Controls
{
	/// <summary>
	/// Interaction logic for SaveCustomSearchPresetControl.xaml
	/// </summary>
    internal partial class SaveCustomSearchPresetControl : UserControl
	{
        public SaveCustomSearchPresetControl(List<String> presets, String currentPreset)
        {
            InitializeComponent();

            cboName.ItemsSource = presets;

            if (!StringUtil.IsWhitespaceOrNullOrBlank(currentPreset))
            {
                cboName.Text = currentPreset;
            }
        }

        public String PresetName
        {
            get
            {
                // A selected list item wins over typed text; with no selection the typed text is
                // returned, which may be empty.
                if (cboName.SelectedItem != null)
                    return cboName.SelectedItem.ToString();

                return cboName.Text;
            }
        }
	}
}
