/*
 * Adds activate and deactivate hooks to maskable controls for subclasses to implement.
 */
namespace Galvitix.Core.Client.Controls {
   internal abstract class ActivatableControl : MaskableControl {
      public abstract void Activate();
      public abstract void Deactivate();
   }
}
