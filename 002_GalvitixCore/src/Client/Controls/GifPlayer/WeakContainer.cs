/*
 * Forwards DispatcherTimer ticks to a GifAnimation held only through a weak reference, so the
 * timer subscription does not keep the animation alive. Once the animation has been collected, the
 * next tick removes this handler from the timer.
 */
using System;
using System.Windows.Threading;

namespace Galvitix.Core.Client.Controls.GifPlayer
{
    /// <summary>
    /// Provides a weak reference for the GifAnimation class.
    /// </summary>
    internal class WeakContainer : WeakReference
    {
        public WeakContainer(GifAnimation target)
            : base(target)
        {
        }

        public void NextFrame(object sender, EventArgs args)
        {
            GifAnimation target = (GifAnimation) Target;
            if (target != null)
            {
                target.NextFrame(sender, args);
            }
            else
            {
                var timer = sender as DispatcherTimer;
                if (timer != null)
                {
                    timer.Tick -= NextFrame;
                }
            }
        }
    }
}
