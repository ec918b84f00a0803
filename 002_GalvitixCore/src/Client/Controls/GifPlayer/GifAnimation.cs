using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Galvitix.Core.Client.Controls.GifPlayer
{
    /// <summary>
    /// Shows the frames of an animated GIF one after the other. Its timer reaches it through a
    /// <see cref="WeakContainer"/>, so a running animation doesn't keep it alive.
    /// </summary>
    internal class GifAnimation : Image
    {
        private static readonly TimeSpan ms_frameDelay = TimeSpan.FromMilliseconds(100);

        private readonly BitmapFrame[] m_frames;
        private readonly DispatcherTimer m_timer;
        private int m_frameIndex;

        public GifAnimation(Uri gif)
        {
            var decoder = new GifBitmapDecoder(gif, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            m_frames = new BitmapFrame[decoder.Frames.Count];
            decoder.Frames.CopyTo(m_frames, 0);
            Source = m_frames.Length > 0 ? m_frames[0] : null;

            m_timer = new DispatcherTimer { Interval = ms_frameDelay };
            m_timer.Tick += new WeakContainer(this).NextFrame;
            if (m_frames.Length > 1)
            {
                m_timer.Start();
            }
        }

        public void NextFrame(object sender, EventArgs e)
        {
            m_frameIndex = (m_frameIndex + 1) % m_frames.Length;
            Source = m_frames[m_frameIndex];
        }
    }
}
