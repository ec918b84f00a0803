using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;

namespace Galvitix.Core.Client.Controls.Spinner
{
    /// <summary>
    /// An animation made of frames, each of which sets properties of named elements at its key
    /// time. Render turns the frames into one discrete key frame animation per element and
    /// property, which the storyboard then runs.
    /// </summary>
    internal class FrameBasedAnimation : ParallelTimeline
    {
        private readonly List<Frame> m_frames = new List<Frame>();

        public List<Frame> Frames
        {
            get { return m_frames; }
        }

        public void Render()
        {
            Children.Clear();

            var setters = from frame in m_frames
                          from setter in frame
                          group new { frame.KeyTime, setter.Value } by new { setter.TargetName, setter.Property };

            foreach (var target in setters)
            {
                var animation = new ObjectAnimationUsingKeyFrames { Duration = Duration };
                TypeConverter converter = TypeDescriptor.GetConverter(target.Key.Property.PropertyType);
                foreach (var keyFrame in target)
                {
                    object value = keyFrame.Value is string ? converter.ConvertFromInvariantString((string)keyFrame.Value) : keyFrame.Value;
                    animation.KeyFrames.Add(new DiscreteObjectKeyFrame(value, keyFrame.KeyTime));
                }

                Storyboard.SetTargetName(animation, target.Key.TargetName);
                Storyboard.SetTargetProperty(animation, new PropertyPath(target.Key.Property));
                Children.Add(animation);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new FrameBasedAnimation();
        }
    }
}
