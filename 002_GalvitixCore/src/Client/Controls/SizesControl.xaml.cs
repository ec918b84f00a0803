namespace Galvitix.Core.Client.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    using Galvitix.Core.Pictures;
    using Galvitix.Core.Utils;

    using Brushes = System.Windows.Media.Brushes;
    using Size = Galvitix.Core.Pictures.Size;

    /// <summary>
    /// The size controls for large and medium pictures.
    /// </summary>
    internal partial class SizesControl
    {
        /// <summary>
        /// Raised with the size of a clicked button, or with the non-null size passed to
        /// ChangeSizeManually when it changes the selection.
        /// </summary>
        public event Action<Size> SizeSelected;
        
        /// <summary>
        /// The selected size by user.
        /// </summary>
        private Size? m_selectedSize;
       
        /// <summary>
        /// The style to use for the size buttons.
        /// </summary>
        private readonly Style m_sizeButtonStyle;
       
        /// <summary>
        /// All the size buttons and their sizes.
        /// </summary>
        private readonly Dictionary<Size, Button> m_sizeButtons;

        /// <summary>
        /// All the size letters and their sizes.
        /// </summary>
        private readonly Dictionary<Size, string> m_sizeLetters;

        public SizesControl()
        {
            InitializeComponent();

            m_sizeButtons = new Dictionary<Size, Button>();
            m_sizeLetters = new Dictionary<Size, string>();
            m_selectedSize = null;
            // FindResource throws when no SizeButton resource is reachable, so construction fails
            // without it.
            m_sizeButtonStyle = (Style)FindResource("SizeButton");

            // Every size passed to the Sizes setter needs a letter here. The setter indexes this
            // map, and any other key throws KeyNotFoundException.
            m_sizeLetters.Add(Size.Thumbnail, "Th");
            m_sizeLetters.Add(Size.Small, "S");
            m_sizeLetters.Add(Size.Medium, "M");
            m_sizeLetters.Add(Size.Large, "L");
            m_sizeLetters.Add(Size.Original, "Or");
        }

        /// <summary>
        /// Sets the sizes to display in the panel. May be null, in that case the panel will become empty.
        /// </summary>
        public Dictionary<Size, System.Windows.Size> Sizes
        {
            set
            {
                // Handlers are detached before the old buttons are dropped, so those buttons no
                // longer raise SizeSelected.
                foreach (Button b in m_sizeButtons.Values)
                {
                    b.Click -= sizeButton_Click;
                }

                m_sizeButtons.Clear();
                sizesPanel.Children.Clear();
                // The selection is reset, so a new set of sizes starts with every button enabled.
                m_selectedSize = null;

                if (value == null)
                {
                    return;
                }

                // Buttons are laid out in Size enum order, whatever order the dictionary holds
                // them in.
                foreach (KeyValuePair<Size, System.Windows.Size> sizeNode in value.OrderBy(s => s.Key))
                {
                    string sizeName = EnumUtil.EnumToString(sizeNode.Key);

                    TextBlock tb = new TextBlock();
                    tb.Text = m_sizeLetters[sizeNode.Key];
                    tb.FontSize = 11d;
                    tb.Foreground = Brushes.LightGray;
                    tb.FontWeight = FontWeights.Bold;
                    tb.FontFamily = new FontFamily("Segoe UI");

                    Button b = new Button();
                    // The tag carries the size back to the click handler.
                    b.Tag = sizeNode.Key;
                    b.Style = m_sizeButtonStyle;
                    b.Width = 20d;
                    b.Height = 20d;
                    b.Margin = new Thickness(0, 0, 3, 0);
                    b.Content = tb;
                    b.Background = Brushes.Black;
                    b.Foreground = Brushes.LightGray;
                    b.HorizontalAlignment = HorizontalAlignment.Left;
                    b.Click += sizeButton_Click;

                    TextBlock toolTipPanel = new TextBlock();
                    toolTipPanel.Inlines.Add(new Run(sizeName){FontFamily = new FontFamily("Segoe UI"), FontWeight = FontWeights.Bold});
                    // The tooltip shows dimensions only when both are positive; otherwise it shows
                    // the name alone.
                    if (sizeNode.Value.Width > 0 && sizeNode.Value.Height > 0)
                    {
                        toolTipPanel.Inlines.Add(Environment.NewLine);
                        toolTipPanel.Inlines.Add(new Run(string.Format(CultureInfo.CurrentCulture, "{0} x {1}", sizeNode.Value.Width, sizeNode.Value.Height)){FontFamily = new FontFamily("Segoe UI")});
                    }
                    b.ToolTip = toolTipPanel;
                    // Keeps the tooltip visible on the disabled button of the selected size.
                    b.SetValue(ToolTipService.ShowOnDisabledProperty, true);

                    sizesPanel.Children.Add(b);
                    m_sizeButtons.Add(sizeNode.Key, b);
                }
            }
        }

        /// <summary>
        /// Called on size buttons click.
        /// </summary>
        private void sizeButton_Click(object sender, RoutedEventArgs e)
        {
            if (SizeSelected != null)
            {
                SizeSelected((Size)((Button)sender).Tag);
            }
        }

        /// <summary>
        /// Unlike the SelectedSize setter, this also raises SizeSelected. It does nothing when size
        /// equals the current selection.
        /// </summary>
        public void ChangeSizeManually(Size? size)
        {
            if (m_selectedSize == size)
            {
                return;
            }

            SelectedSize = size;
            if (size.HasValue && SizeSelected != null)
            {
                SizeSelected(size.Value);
            }
        }

        /// <summary>
        /// Gets or sets the size selected by user.
        /// </summary>
        public Size? SelectedSize
        {
            get
            {
                return m_selectedSize;
            }
            set
            {
                // An unchanged value returns early, so the buttons are left untouched.
                if (m_selectedSize == value)
                {
                    return;
                }

                m_selectedSize = value;
                foreach (KeyValuePair<Size, Button> button in m_sizeButtons)
                {
                    // Only the selected size's button is disabled; a null value enables every
                    // button.
                    button.Value.IsEnabled = (button.Key != value);
                }
            }
        }
    }
}
