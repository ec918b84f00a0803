/*
 * Animates the canvas's lines, taken as a cycle, through a frame-based storyboard built once in
 * the constructor. The storyboard steps one second per line, lengthening the current line and its
 * two neighbours while brightening the current one and dimming others. Start and Stop share a lock
 * and the m_running flag, so repeated calls do nothing. The IsSpinning dependency property drives
 * both, whether it is set by a binding or directly, through its change callback and its CLR
 * setter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Galvitix.Core.Client.Controls.Spinner
{
    partial class Spinner
    {
        #region Members

        /// <summary>
        /// Set once frameAnim.Render has succeeded, so later Starts skip rendering; after a failed
        /// render it stays false and the next Start tries again.
        /// </summary>
        private bool m_rendered;
        /// <summary>
        /// True between a successful Start and the next Stop; it is read and written only under
        /// m_runningLock.
        /// </summary>
        private bool m_running;
        private static readonly DependencyProperty IsSpinningProperty;
        private readonly Object m_runningLock = new Object();
        /// <summary>
        /// The storyboard is a resource of the control, so these are looked up, not generated.
        /// </summary>
        private readonly Storyboard storyBoard;
        private readonly FrameBasedAnimation frameAnim;
        #endregion

        #region Constructors

        static Spinner()
        {
            var isSpinningMetadata = new PropertyMetadata(IsSpinningChanged);
            IsSpinningProperty = DependencyProperty.Register("IsSpinning", typeof(bool), typeof(Spinner), isSpinningMetadata);
        }

        public Spinner()
        {
            InitializeComponent();
            storyBoard = (Storyboard)Resources["spinnerStoryboard"];
            frameAnim = (FrameBasedAnimation)storyBoard.Children[0];

            // Calculate the keyframes
            var keyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0));
            var lineCount = canvas.Children.Count;

            // One second per line, matching the keyframe spacing: with 12 lines, frames sit at 0
            // to 11 seconds within a 12-second cycle.
            frameAnim.Duration = new Duration(TimeSpan.FromSeconds(lineCount));

            for (var i = 0; i < lineCount; i++)
            {
                var frame = new Frame();
                frameAnim.Frames.Add(frame);
                frame.KeyTime = keyTime;
                keyTime = KeyTime.FromTimeSpan(keyTime.TimeSpan + TimeSpan.FromSeconds(1));

                // Line (i-1) = prev line
                // line i = curr line
                // line (i+1) = next line
                // line (i-4) = old 
                frame.Add(new Setter(Line.Y2Property, "-14", ((Line)canvas.Children[(i + lineCount - 1) % lineCount]).Name));
                frame.Add(new Setter(Line.Y2Property, "-14", ((Line)canvas.Children[i % lineCount]).Name));
                frame.Add(new Setter(Line.Y2Property, "-14", ((Line)canvas.Children[(i + 1) % lineCount]).Name));
                // Adding lineCount before the modulo keeps the index non-negative: with 12 lines
                // and i = 0, the previous line is 11 and the line four back is 8.
                frame.Add(new Setter(OpacityProperty, "0.2", ((Line)canvas.Children[(i + lineCount - 4) % lineCount]).Name));
                frame.Add(new Setter(OpacityProperty, "1", ((Line)canvas.Children[i % lineCount]).Name));
                frame.Add(new Setter(OpacityProperty, "0.2", ((Line)canvas.Children[(i + 1) % lineCount]).Name));
            }
        }
        #endregion

        #region Public members

        public bool IsSpinning
        {
            get { return (bool)GetValue(IsSpinningProperty); }
            set
            {
                SetValue(IsSpinningProperty, value);
                // A direct set runs Start or Stop twice, once through the change callback and once
                // here; the m_running check makes the second call return early.
                if (value)
                    Start();
                else
                    Stop();
            }
        }

        public void Start()
        {
            lock (m_runningLock)
            {
                if (m_running)
                    return;
                if (!m_rendered)
                {
                    // If Render throws, Start returns without beginning the storyboard, so the
                    // spinner stays stopped.
                    try
                    {
                        frameAnim.Render();
                        m_rendered = true;
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
                // The frames name their lines, which are looked up in this control.
                storyBoard.Begin(this, true);
                m_running = true;
            }
        }

        public void Stop()
        {
            lock (m_runningLock)
            {
                if (!m_running)
                    return;
                storyBoard.Stop(this);
                // After the first Stop, the storyboard is begun again and stopped at once, still
                // under the lock, and only then is m_running cleared so a later Start can begin it
                // anew.
                storyBoard.Begin(this, true);
                storyBoard.Stop(this);
                m_running = false;
            }
        }
        #endregion

        #region Private members

        private static void IsSpinningChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            var spinner = (Spinner)property;
            var isSpinning = (bool)args.NewValue;
            // Re-enters the CLR setter so that bindings also reach Start or Stop; that setter's
            // SetValue stores an equal value, so WPF raises no second change and the chain ends.
            spinner.IsSpinning = isSpinning;
        }
        #endregion
    }
}
