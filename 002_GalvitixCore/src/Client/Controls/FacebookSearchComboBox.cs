/*
 * Declares an empty internal class with no members or behavior.
 */
using System.Windows.Controls;
using Galvitix.Core.Logging;
using Galvitix.Core.Utils;
using log4net;

namespace Galvitix.Core.Client.Controls
{
    internal class FacebookSearchComboBox
    {
    }
}
