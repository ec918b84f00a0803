/*
 * Supplies a ComponentResourceKey tied to this type, so XAML and code can find the same split
 * button style resource.
 */
namespace Galvitix.Core.Client.Controls.SplitButton
{
    using System.Windows;
    using System.Windows.Controls;

    internal class SplitButtonResources
    {
        public static ComponentResourceKey VistaSplitButtonStyleKey
        {
            get
            {
                return new ComponentResourceKey(typeof (SplitButtonResources), "vistaSplitButtonStyle");
            }
        }
    }
}
