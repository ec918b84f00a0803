/*
 * Applies a bitmap effect to one element, or to two at once, while the mouse is over either of
 * them and removes it when the mouse leaves. Both elements share the same enter and leave
 * handlers, so hovering over either one changes both. The IsEnabled setter can pin the effect on
 * by detaching the leave handler, and setting it false attaches the handler again and clears the
 * effect. Dispose detaches every handler.
 */
namespace Galvitix.Core.Client.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Media.Effects;
    using System.Windows.Input;

    internal class StickyBitmapEffect : IDisposable
    {
        /// <summary>
        /// True while Element_MouseLeave is attached. Both constructors attach it, and IsEnabled
        /// checks this flag so the handler is never added or removed twice.
        /// </summary>
        private bool m_isMouseLeaveRegistered;
        private readonly UIElement m_element;
        /// <summary>
        /// Null when the single-element constructor is used, which is why every handler and
        /// IsEnabled check it before use.
        /// </summary>
        private readonly UIElement m_element2;
        private readonly BitmapEffect m_effect;

        public StickyBitmapEffect(UIElement element, BitmapEffect effect)
        {
            m_element = element;
            m_effect = effect;

            m_element.MouseEnter += Element_MouseEnter;
            m_element.MouseLeave += Element_MouseLeave;

            m_isMouseLeaveRegistered = true;
        }

        public StickyBitmapEffect(UIElement element, UIElement element2, BitmapEffect effect)
        {
            m_element = element;
            m_element2 = element2;
            m_effect = effect;

            m_element.MouseEnter += Element_MouseEnter;
            m_element.MouseLeave += Element_MouseLeave;
            m_element2.MouseEnter += Element_MouseEnter;
            m_element2.MouseLeave += Element_MouseLeave;

            m_isMouseLeaveRegistered = true;
        }

        /// <summary>
        /// The sender is ignored, so entering either element sets the effect on both.
        /// </summary>
        private void Element_MouseEnter(object sender, MouseEventArgs e)
        {
            m_element.BitmapEffect = m_effect;

            if (m_element2 != null)
            {
                m_element2.BitmapEffect = m_effect;
            }
        }

        /// <summary>
        /// Clears the effect on both elements, whichever one the mouse left.
        /// </summary>
        private void Element_MouseLeave(object sender, MouseEventArgs e)
        {
            m_element.BitmapEffect = null;

            if (m_element2 != null)
            {
                m_element2.BitmapEffect = null;
            }
        }

        /// <summary>
        /// Write-only. True detaches the leave handler, so the effect stays after the mouse leaves.
        /// False attaches it again and clears the effect at once, even with the mouse still over an
        /// element; the next MouseEnter brings it back.
        /// </summary>
        public bool IsEnabled
        { 
            set
            {
                if (value)
                {
                    // Unregister the mouse leave event handler (if it hasn't be unregistered already).
                    if (m_isMouseLeaveRegistered)
                    {
                        m_isMouseLeaveRegistered = false;

                        m_element.MouseLeave -= Element_MouseLeave;
                        if (m_element2 != null)
                        {
                            m_element2.MouseLeave -= Element_MouseLeave;
                        }
                    }

                    m_element.BitmapEffect = m_effect;
                    if (m_element2 != null)
                    {
                        m_element2.BitmapEffect = m_effect;
                    }
                }
                else
                {
                    // Register the mouse leave event handler (if it hasn't be registered already).
                    if (!m_isMouseLeaveRegistered)
                    {
                        m_isMouseLeaveRegistered = true;

                        m_element.MouseLeave += Element_MouseLeave;
                        if (m_element2 != null)
                        {
                            m_element2.MouseLeave += Element_MouseLeave;
                        }
                    }

                    m_element.BitmapEffect = null;
                    if (m_element2 != null)
                    {
                        m_element2.BitmapEffect = null;
                    }
                }
            }
        }

        /// <summary>
        /// Removing a leave handler that IsEnabled already detached does nothing, so no flag check
        /// is needed. The current BitmapEffect is left as it is.
        /// </summary>
        public void Dispose()
        {
            if (m_element != null)
            {
                m_element.MouseEnter -= Element_MouseEnter;
                m_element.MouseLeave -= Element_MouseLeave;
            }

            if (m_element2 != null)
            {
                m_element2.MouseEnter -= Element_MouseEnter;
                m_element2.MouseLeave -= Element_MouseLeave;
            }
        }
    }
}
