using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;

namespace Galvitix.Core.Client.Controls.Spinner
{
    /// <summary>
    /// One frame of a <see cref="FrameBasedAnimation"/>: the values its setters give their
    /// targets from its key time on.
    /// </summary>
    internal class Frame : List<Setter>
    {
        public KeyTime KeyTime { get; set; }
    }
}
