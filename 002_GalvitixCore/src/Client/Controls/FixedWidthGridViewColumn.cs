/*
 * A grid view column whose width is held at FixedWidth. Width gets a coerce callback that returns
 * FixedWidth, and changing FixedWidth runs that coercion again.
 */
using System.Windows;
using System.Windows.Controls;

namespace Galvitix.Core.Client.Controls
{
    internal class FixedWidthGridViewColumn : GridViewColumn
    {
        static FixedWidthGridViewColumn()
        {
            FixedWidthProperty = DependencyProperty.Register("FixedWidth", typeof(double), typeof(FixedWidthGridViewColumn), new FrameworkPropertyMetadata(double.NaN, OnFixedWidthChanged));
            // This override applies only to this subtype, so any width set from code or XAML, or
            // by resizing the header, is replaced during coercion.
            WidthProperty.OverrideMetadata(typeof(FixedWidthGridViewColumn), new FrameworkPropertyMetadata(null, OnCoerceWidth));
        }

        public static readonly DependencyProperty FixedWidthProperty;

        public double FixedWidth
        {
            get { return (double)GetValue(FixedWidthProperty); }
            set { SetValue(FixedWidthProperty, value); }
        }

        /// <summary>
        /// The callback ignores baseValue. With the default FixedWidth of NaN the column gets NaN,
        /// which GridViewColumn treats as auto-size.
        /// </summary>
        static object OnCoerceWidth(DependencyObject dependencyObject, object baseValue)
        {
            FixedWidthGridViewColumn fixedWidthGridViewColumn = dependencyObject as FixedWidthGridViewColumn;
            if (fixedWidthGridViewColumn != null)
            {
                return fixedWidthGridViewColumn.FixedWidth;
            }
            return 0d;
        }

        static void OnFixedWidthChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            FixedWidthGridViewColumn fixedWidthGridViewColumn = dependencyObject as FixedWidthGridViewColumn;
            if (fixedWidthGridViewColumn != null)
            {
                // Without this call, Width would keep its old coerced value until something else
                // set it.
                fixedWidthGridViewColumn.CoerceValue(WidthProperty);
            }
        }
    }
}
