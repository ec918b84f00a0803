/*
 * Forwards window activation to content that is an ActivatableControl. Activate runs before the
 * base OnActivated, and Deactivate runs after the base OnDeactivated. Content of any other type is
 * ignored.
 */
using System;
using Galvitix.Core.Client.Controls;

namespace Galvitix.Core.Client.Windows
{
    internal class ActivatableWindow : AnimatableWindow
    {
        protected override void OnActivated(EventArgs e)
        {
            if (Content is ActivatableControl)
            {
                ((ActivatableControl) Content).Activate();
            }

            base.OnActivated(e);
        }

        protected override void OnDeactivated(EventArgs e)
        {
            base.OnDeactivated(e);

            if (Content is ActivatableControl)
            {
                ((ActivatableControl) Content).Deactivate();
            }
        }
    }
}
