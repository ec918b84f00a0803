/*
 * Wraps an AutoHideControl: the constructor creates it and hands it to the base class as its
 * Control, and DockControl passes the docking position straight through to it.
 */
using Galvitix.Core.Client.Controls;
using System.Windows;
using Galvitix.Core.Logging;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Controllers.Controls
{
    internal class AutoHideController : ControllerBase
    {
        #region Private variables

        readonly AutoHideControl m_autoHideControl;

        #endregion


        #region Constructor(s)

        public AutoHideController()
        {
            m_autoHideControl = new AutoHideControl();
            // Set in the constructor, so the base class holds the control from construction on.
            base.Control = m_autoHideControl;
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Lays the control out for the edge the window docks to.
        /// </summary>
        public void DockControl(Client.Windows.Docking.DockingPosition dockingPosition)
        {
            m_autoHideControl.DockControl(dockingPosition);
        }

        #endregion
    }
}
