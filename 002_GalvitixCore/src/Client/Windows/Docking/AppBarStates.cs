using System;

namespace Galvitix.Core.Client.Windows.Docking
{
    /// <summary>
    /// The taskbar states (ABS_*)
    /// </summary>
    [Flags]
    internal enum AppBarStates
    {
        AutoHide = 1,
        AlwaysOnTop = 2
    }
}
