/*
 * Turns a boolean into a 12-point Segoe UI TextBlock reading "Remove from Lightbox" for true and
 * "Add to Lightbox" for false, for one-way bindings only.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Galvitix.Core.Client.Converters
{
    /// <summary>
    /// Provides the tooltip of the lightbox button of a thumbnail
    /// </summary>
    internal class ThumbnailLightboxButtonToolTipConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is cast straight to bool, so a null or non-bool value throws.
            return new TextBlock
                       {
                           FontFamily = new FontFamily("Segoe UI"),
                           FontSize = 12,
                           Text = (bool) value ? "Remove from Lightbox" : "Add to Lightbox"
                       };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any two-way binding through this converter fails here.
            throw new NotSupportedException("Cannot convert back");
        }

        #endregion
    }
}
