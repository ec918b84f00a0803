using Galvitix.Core.Client.Controls;
using System.Windows;
using Galvitix.Core.Logging;
using Galvitix.Core.Preferences;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Controllers.Controls
{
    /// <summary>
    /// Wraps a fresh AutoHideControl and hands it to the base class as its Control, so the base
    /// sees the same instance this controller holds.
    /// </summary>
    internal class AutoHideController : ControllerBase
    {
        #region Private variables

        readonly AutoHideControl m_autoHideControl;

        #endregion


        #region Constructor(s)

        public AutoHideController()
        {
            m_autoHideControl = new AutoHideControl();
            base.Control = m_autoHideControl;
        }

        #endregion
    }
}
