/*
 * Builds a row of small buttons, one for each license in the dictionary assigned to Licenses. Each
 * button shows the short label from EnumUtil.EnumToString and a tooltip with the full license
 * name, the price in credits and the pixel size. Each assignment first detaches and removes the
 * previous buttons and then builds the new ones. The property is write-only. Every button raises
 * the same parameterless OpenLicense event, so subscribers are not told which license was clicked.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Galvitix.Core.Pictures;
using Galvitix.Core.Serialization;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Client.Controls
{
    internal partial class LicensesControl : UserControl
    {
        #region Fields

        /// <summary>
        /// One style shared by every generated button, looked up once in the constructor.
        /// </summary>
        private readonly Style m_licenseButtonStyle;
        /// <summary>
        /// Buttons currently shown, kept so their Click handlers can be detached when Licenses is
        /// assigned again.
        /// </summary>
        private readonly List<Button> m_buttons = new List<Button>();
        /// <summary>
        /// Full tooltip names for license keys. Every key passed to Licenses needs an entry here,
        /// or the indexer lookup throws KeyNotFoundException. The constructor maps all fourteen
        /// PictureMicrostockLicense values.
        /// </summary>
        private readonly Dictionary<PictureMicrostockLicense, string> m_licenseNames;

        /// <summary>
        /// Occurs when user clicked a license button.
        /// </summary>
        public event Action OpenLicense;

        #endregion

        #region Constructor

        public LicensesControl()
        {
            // Must run before FindResource so that a resource declared in the control's XAML, and
            // licensesPanel, exist.
            this.InitializeComponent();

            // FindResource throws if no resource with this key is found, so the control cannot be
            // built without it.
            this.m_licenseButtonStyle = (Style)this.FindResource("LicenseButton");
            this.m_licenseNames = new Dictionary<PictureMicrostockLicense, string>();
            this.m_licenseNames.Add(PictureMicrostockLicense.XXS, "Extra Extra Small");
            this.m_licenseNames.Add(PictureMicrostockLicense.XS, "Extra Small");
            this.m_licenseNames.Add(PictureMicrostockLicense.S, "Small");
            this.m_licenseNames.Add(PictureMicrostockLicense.M, "Medium");
            this.m_licenseNames.Add(PictureMicrostockLicense.L, "Large");
            this.m_licenseNames.Add(PictureMicrostockLicense.XL, "Extra Large");
            this.m_licenseNames.Add(PictureMicrostockLicense.XXL, "Extra Extra Large");
            this.m_licenseNames.Add(PictureMicrostockLicense.XXXL, "Extra Extra Extra Large");
            this.m_licenseNames.Add(PictureMicrostockLicense.X, "Extended");
            this.m_licenseNames.Add(PictureMicrostockLicense.E, "Exclusive");
            this.m_licenseNames.Add(PictureMicrostockLicense.PX, "Print Only Extended");
            this.m_licenseNames.Add(PictureMicrostockLicense.EX, "Electronic Only Extended");
            this.m_licenseNames.Add(PictureMicrostockLicense.CX, "Comprehensive Extended");
            this.m_licenseNames.Add(PictureMicrostockLicense.V, "Vector");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Button order follows the dictionary's enumeration order.
        /// </summary>
        public SerializableDictionary<PictureMicrostockLicense, PictureMicrostockLicenseDetails> Licenses
        {
            set
            {
                // remove stale buttons
                foreach (var button in this.m_buttons)
                {
                    // Detaching the handler leaves the discarded buttons with no reference back to
                    // this control.
                    button.Click -= this.sizeButton_Click;
                }
                this.m_buttons.Clear();

                // clear panel
                this.licensesPanel.Children.Clear();

                // A null value leaves the panel empty.
                if (value == null)
                {
                    return;
                }
             
                foreach (var license in value)
                {
                    // The button shows the short enum label, and the tooltip gets the long name
                    // from m_licenseNames.
                    var text = EnumUtil.EnumToString(license.Key);
                    var textBlock = new TextBlock();
                    textBlock.Text = text;
                    textBlock.FontSize = 11;
                    textBlock.Foreground = Brushes.White;
                    textBlock.FontWeight = FontWeights.Bold;
                    textBlock.FontFamily = new FontFamily("Segoe UI");

                    var button = new Button();
                    button.Style = this.m_licenseButtonStyle;
                    // A fixed 20 by 20 square, with a 3 pixel right margin separating it from the
                    // next button.
                    button.Width = 20;
                    button.Height = 20;
                    button.Margin = new Thickness(0, 0, 3, 0);
                    button.Content = textBlock;
                    button.HorizontalAlignment = HorizontalAlignment.Left;
                    button.Click += this.sizeButton_Click;

                    var tooltip = new TextBlock();
                    tooltip.Inlines.Add(new Run(this.m_licenseNames[license.Key]) { FontFamily = new FontFamily("Segoe UI"), FontWeight = FontWeights.Bold });
                    // The credits line appears only for a positive price. For example, Price 5
                    // adds the line "5 Credits", and 0 omits it.
                    if (license.Value.Price > 0)
                    {
                        tooltip.Inlines.Add(Environment.NewLine);
                        tooltip.Inlines.Add(new Run(String.Format("{0} Credits", license.Value.Price)) { FontFamily = new FontFamily("Segoe UI") });
                    }
                    // The size line appears only when both sides are positive. If both equal
                    // int.MaxValue it reads "Vector"; otherwise 1600 and 1200 give "1600 x 1200".
                    if (license.Value.Width > 0 && license.Value.Height > 0)
                    {
                        tooltip.Inlines.Add(Environment.NewLine);
                        string dimensions;
                        if (license.Value.Width == int.MaxValue && license.Value.Height == int.MaxValue)
                        {
                            dimensions = "Vector";
                        }
                        else
                        {
                            dimensions = String.Format("{0} x {1}", license.Value.Width, license.Value.Height);
                        }
                        tooltip.Inlines.Add(new Run(dimensions) { FontFamily = new FontFamily("Segoe UI") });
                    }
                    button.ToolTip = tooltip;
                    // The tooltip also shows on disabled buttons, appears with no delay and stays
                    // for 30000 ms, which is 30 seconds.
                    button.SetValue(ToolTipService.ShowOnDisabledProperty, true);
                    button.SetValue(ToolTipService.InitialShowDelayProperty, 0);
                    button.SetValue(ToolTipService.ShowDurationProperty, 30000);
                    
                    this.licensesPanel.Children.Add(button);
                    this.m_buttons.Add(button);
                }
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// One handler serves every button. It ignores sender, and the null check avoids a
        /// NullReferenceException when nothing is subscribed.
        /// </summary>
        private void sizeButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.OpenLicense != null)
            {
                this.OpenLicense();
            }
        }

        #endregion
    }
}
