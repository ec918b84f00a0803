/*
 * Converts a bool "already shown" flag into a border brush for picture items: brown when shown, a
 * fixed dark blue when not. It is one-way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Client.Converters
{
  internal class ShownPictureBorderConverter : IValueConverter
  {
    private static readonly Brush NEVER_SHOWN_BRUSH = ColorUtil.GetBrushFromHex("#172F53");
    private static readonly Brush ALREADY_SHOWN_BRUSH = Brushes.Brown;

    public static Brush NeverShownBrush { get { return NEVER_SHOWN_BRUSH; } }
    public static Brush AlreadyShownBrush { get { return ALREADY_SHOWN_BRUSH; } }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The binding must supply a bool; false maps to NeverShownBrush, true to AlreadyShownBrush.
      var shown = (bool) value;
      if (!shown)
      {
        return NeverShownBrush;
      }
      return AlreadyShownBrush;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Returning null means the target can never push a value back to the source.
      return null;
    }
  }
}
