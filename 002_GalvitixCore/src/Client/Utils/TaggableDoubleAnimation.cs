using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Galvitix.Core.Client.Utils
{
    /// <summary>
    /// A double animation that carries a tag and hands it to TaggableAnimationCompleted, so one
    /// handler can tell the animated elements apart.
    /// </summary>
    internal class TaggableDoubleAnimation<T> : DoubleAnimation, IDisposable
    {
        private T m_tag;

        public event Action<TaggableDoubleAnimation<T>, T> TaggableAnimationCompleted;

        public TaggableDoubleAnimation(double toValue, Duration duration, T tag)
            : base(toValue, duration)
        {
            m_tag = tag;
            Completed += TaggableDoubleAnimation_Completed;
        }

        /// <summary>
        /// For the clones WPF makes of a timeline; the tag and handlers stay with the original.
        /// </summary>
        private TaggableDoubleAnimation()
        {
        }

        public void Dispose()
        {
            Completed -= TaggableDoubleAnimation_Completed;
            TaggableAnimationCompleted = null;
            m_tag = default(T);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new TaggableDoubleAnimation<T>();
        }

        private void TaggableDoubleAnimation_Completed(object sender, EventArgs e)
        {
            if (TaggableAnimationCompleted != null)
            {
                TaggableAnimationCompleted(this, m_tag);
            }
        }
    }
}
