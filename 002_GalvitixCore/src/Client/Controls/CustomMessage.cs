/*
 * Shows a tooltip below a given element and closes it after a timer interval or when the mouse
 * leaves that element. Show reopens the tooltip, moves the MouseLeave hook to the new element
 * through the Element setter, and restarts the timer. The timer fires off the UI thread, so its
 * close is sent through the element's dispatcher.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Galvitix.Core.Client.Controls
{
    internal class CustomMessage : IDisposable
    {
        private readonly ToolTip m_toolTip;
        private UIElement m_uiElement;
        private readonly Timer m_closeTimer = new Timer();

        public CustomMessage()
        {
            m_toolTip = new ToolTip();
            
            ResourceDictionary rd=new ResourceDictionary();
            // Relative pack URI to the Aero normal-color theme dictionary, given to the tooltip as
            // its resources so it takes those styles.
            rd.Source = new Uri("/PresentationFramework.Aero;v4.0.0.0;31bf3856ad364e35;component/themes/aero.normalcolor.xaml", UriKind.Relative);
            
            m_closeTimer.Elapsed += CloseTimer_Elapsed;
            m_toolTip.Resources = rd;
            m_toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
        }

        private UIElement Element
        {
            set
            {
                // Skipping the same element keeps the handler from being attached twice; a null
                // element throws when the handler is attached below.
                if (m_uiElement == value)
                {
                    return;
                }
                if (m_uiElement != null)
                {
                    m_uiElement.MouseLeave -= Element_MouseLeave;
                }
                m_uiElement = value;
                m_uiElement.MouseLeave += Element_MouseLeave;
            }
        }

        public void Show(UIElement element, object content, int interval)
        {
            // Closing first makes a message that is already open open again with the new content,
            // instead of staying as it was.
            m_toolTip.IsOpen = false;
            m_toolTip.IsOpen = true;

            Element = element;
            m_toolTip.PlacementTarget = element;
            m_toolTip.Content = content;
            
            // Stopping before setting the interval drops an earlier countdown: Show with 3000
            // called again one second later closes 3000 ms after the second call, since
            // System.Timers intervals are in milliseconds.
            m_closeTimer.Stop();
            m_closeTimer.Interval = interval;
            m_closeTimer.Start();
        }

        public void Hide()
        {
            m_closeTimer.Stop();
            m_toolTip.IsOpen = false;
        }

        #region IDisposable Members

        public void Dispose()
        {
            m_closeTimer.Elapsed -= CloseTimer_Elapsed;
            
            if (m_uiElement != null)
            {
                m_uiElement.MouseLeave -= Element_MouseLeave;
            }
        }

        #endregion

        private void Element_MouseLeave(object sender, MouseEventArgs e)
        {
            m_closeTimer.Stop();
            m_toolTip.IsOpen = false;
        }

        private void CloseTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            m_closeTimer.Stop();
            // Timer events run on a thread-pool thread, so the tooltip is closed on the last
            // element's dispatcher thread; the Stop above keeps the auto-resetting timer from
            // firing again.
            m_uiElement.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { m_toolTip.IsOpen = false; }));
        }
    }
}
