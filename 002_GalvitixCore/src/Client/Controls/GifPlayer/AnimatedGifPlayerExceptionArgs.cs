/*
 * Routed event arguments that carry an Exception with the routed event and source, so a handler
 * can read the error from ErrorException.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galvitix.Core.Client.Controls.GifPlayer
{
    internal class AnimatedGifPlayerExceptionArgs : RoutedEventArgs
    {
        public AnimatedGifPlayerExceptionArgs(RoutedEvent routedEvent, object obj) : base(routedEvent, obj)
        {            
        }

        public Exception ErrorException
        {
            get; set;
        }
    }
}
