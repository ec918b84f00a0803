namespace Galvitix.Core.Client.Windows.Docking
{
    /// <summary>
    /// The screen edge a window docks to. The values are the shell's ABE_* edge codes, which
    /// <see cref="AppBar"/> passes on as they are.
    /// </summary>
    public enum DockingPosition
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3
    }
}
