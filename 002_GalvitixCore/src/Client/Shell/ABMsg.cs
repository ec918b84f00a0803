/*
 * Members take consecutive numbers from ABM_NEW = 0 in the order written, so inserting or
 * reordering a member shifts every later message number.
 */
namespace Galvitix.Core.Client.Shell
{
    /// <summary>
    /// The appbar messages (ABM_*)
    /// </summary>
    internal enum ABMsg
    {
        ABM_NEW = 0,
        ABM_REMOVE,
        ABM_QUERYPOS,
        ABM_SETPOS,
        ABM_GETSTATE,
        ABM_GETTASKBARPOS,
        ABM_ACTIVATE,
        ABM_GETAUTOHIDEBAR,
        ABM_SETAUTOHIDEBAR,
        ABM_WINDOWPOSCHANGED,
        ABM_SETSTATE
    }
}
