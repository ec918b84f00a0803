using System.Windows;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Client.Windows;

namespace Galvitix.Core.Controllers.Controls
{
    /// <summary>
    /// Base of the controllers of a control shown in its own window. The header buttons of the
    /// control act on the window: close hides it, and minimize, maximize and restore change its
    /// state.
    /// </summary>
    internal abstract class ControllerBase
    {
        private CustomControl m_control;

        /// <summary>
        /// Gets the control, or sets it and listens to its header
        /// </summary>
        public CustomControl Control
        {
            get
            {
                return m_control;
            }
            protected set
            {
                if (m_control != null)
                {
                    m_control.Close -= Control_Close;
                    m_control.OpenMenu -= Control_OpenMenu;
                    m_control.Minimize -= Control_Minimize;
                    m_control.Maximize -= Control_Maximize;
                    m_control.Restore -= Control_Restore;
                    m_control.ChangeState -= Control_ChangeState;
                }

                m_control = value;

                if (m_control != null)
                {
                    m_control.Close += Control_Close;
                    m_control.OpenMenu += Control_OpenMenu;
                    m_control.Minimize += Control_Minimize;
                    m_control.Maximize += Control_Maximize;
                    m_control.Restore += Control_Restore;
                    m_control.ChangeState += Control_ChangeState;
                }
            }
        }

        /// <summary>
        /// The window that hosts the control, if it has one
        /// </summary>
        protected CustomWindow Window { get; set; }

        /// <summary>
        /// Hides the window.
        /// </summary>
        protected virtual void OnClose()
        {
            if (Window != null)
            {
                Window.Hide();
            }
        }

        protected virtual void OnOpenMenu()
        {
        }

        private void Control_Close()
        {
            OnClose();
        }

        private void Control_OpenMenu()
        {
            OnOpenMenu();
        }

        private void Control_Minimize()
        {
            SetWindowState(WindowState.Minimized);
        }

        private void Control_Maximize()
        {
            SetWindowState(WindowState.Maximized);
        }

        private void Control_Restore()
        {
            SetWindowState(WindowState.Normal);
        }

        /// <summary>
        /// Toggles between normal and maximized; a minimized window is left alone.
        /// </summary>
        private void Control_ChangeState()
        {
            if (Window == null)
            {
                return;
            }

            if (Window.WindowState == WindowState.Normal)
            {
                Window.WindowState = WindowState.Maximized;
            }
            else if (Window.WindowState == WindowState.Maximized)
            {
                Window.WindowState = WindowState.Normal;
            }
        }

        private void SetWindowState(WindowState windowState)
        {
            if (Window != null)
            {
                Window.WindowState = windowState;
            }
        }
    }
}
