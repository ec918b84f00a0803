using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Galvitix.Core.Client.Controls.SplitButton
{
    /// <summary>
    /// A button with an arrow beside it: the button raises Click, the arrow raises MenuOpening
    /// and then opens the ContextMenu under the button. Its template, keyed by
    /// <see cref="SplitButtonResources.VistaSplitButtonStyleKey"/>, names the arrow PART_DropDown.
    /// </summary>
    internal class SplitButton : Button, IDisposable
    {
        private const string DROP_DOWN_PART = "PART_DropDown";

        private ButtonBase m_dropDown;

        public event Action MenuOpening;

        public SplitButton()
        {
            SetResourceReference(StyleProperty, SplitButtonResources.VistaSplitButtonStyleKey);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (m_dropDown != null)
            {
                m_dropDown.Click -= DropDown_Click;
            }

            m_dropDown = GetTemplateChild(DROP_DOWN_PART) as ButtonBase;
            if (m_dropDown != null)
            {
                m_dropDown.Click += DropDown_Click;
            }
        }

        public void Dispose()
        {
            if (m_dropDown != null)
            {
                m_dropDown.Click -= DropDown_Click;
                m_dropDown = null;
            }
            MenuOpening = null;
        }

        /// <summary>
        /// A right click opens the menu too, after MenuOpening.
        /// </summary>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            OnMenuOpening();
            base.OnContextMenuOpening(e);
        }

        private void DropDown_Click(object sender, RoutedEventArgs e)
        {
            if (ContextMenu == null)
            {
                return;
            }

            OnMenuOpening();
            ContextMenu.PlacementTarget = this;
            ContextMenu.Placement = PlacementMode.Bottom;
            ContextMenu.IsOpen = true;
            e.Handled = true;
        }

        private void OnMenuOpening()
        {
            if (MenuOpening != null)
            {
                MenuOpening();
            }
        }
    }
}
