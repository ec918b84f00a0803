/*
 * Opens the system's mailto handler with a message addressed to the given recipient, with the
 * given subject.
 */
using System.Diagnostics;

namespace Galvitix.Core.Utils
{
    internal static class MailToUtil
    {
        public static void MailTo(string to, string subject)
        {
            Process.Start(string.Format("mailto:{0}?subject={1}", to, subject));
        }
    }
}
