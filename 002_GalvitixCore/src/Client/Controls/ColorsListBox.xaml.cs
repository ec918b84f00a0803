/*
 * List box of toggleable colour entries. Clicking an entry's element flips that entry's IsChecked
 * and then raises Click. Colors both stores the entry list and binds it as the items source.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Galvitix.Core.Client.Controls
{
	/// <summary>
	/// Interaction logic for ColorsListBox.xaml
	/// </summary>
	internal partial class ColorsListBox : ListBox
	{
        #region event

        public event Action Click;

        #endregion
        #region variable

        private List<ColorsListBoxColor> m_colors = new List<ColorsListBoxColor>();

        #endregion

        public ColorsListBox()
		{
			this.InitializeComponent();
		}

		#region UI event handlers

		private void border_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Clicks from any element that isn't a FrameworkElement, or whose Tag isn't a
			// ColorsListBoxColor, are ignored without raising Click.
			FrameworkElement border = sender as FrameworkElement;
			if (border == null)
				return;

			ColorsListBoxColor color = border.Tag as ColorsListBoxColor;
			if (color == null)
				return;

			color.IsChecked = !color.IsChecked;
		    if (Click != null)
		    {
		        // Raised after the toggle, so handlers already read the new IsChecked value.
		        Click();
		    }
		}

		#endregion
		#region Properties

		public List<ColorsListBoxColor> Colors
		{
			get
			{
				return m_colors;
			}

			set
			{
				m_colors = value;
				this.ItemsSource = m_colors;
			}
		}

		#endregion
	}
}
