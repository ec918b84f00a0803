/*
 * Tracks every live maskable control in a static registry and keeps a stack of controls that asked
 * to mask the others, so nested dialogs unmask back to the previous one. Only the control on top
 * of the stack stays unmasked, and controls with IsMaskable false are never changed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Galvitix.Core.Client.Controls {
    internal class MaskableControl : UserControl, IDisposable {
        private static readonly Stack<Guid> m_maskingStack = new Stack<Guid>();        
        private static readonly Dictionary<Guid, MaskableControl> m_controls = new Dictionary<Guid, MaskableControl>();
        private readonly Guid m_guid = Guid.NewGuid();

        public bool IsMaskable { get; set; }
        /// <summary>
        /// The base stores the value; subclasses override the setter to show or hide their overlay.
        /// </summary>
        protected virtual bool IsMasked { get; set; }

        protected MaskableControl() {
            IsMaskable = true;
            m_controls.Add(m_guid, this);
        }

        public void MaskOtherControls() {                      
            m_maskingStack.Push(m_guid);
            MaskOtherControl(m_guid);
        }

        public void UnmaskOtherControls() {
            if (m_maskingStack.Count > 0) {
                // An empty stack is not popped, so extra unmask calls just clear all masks.
                m_maskingStack.Pop();                
            }
            if (m_maskingStack.Count > 0) {                
                MaskOtherControl(m_maskingStack.Peek());
                return;
            }

            foreach (MaskableControl control in m_controls.Values) {
                if (control.IsMaskable)
                    control.IsMasked = false;
            }
        }

        private static void MaskOtherControl(Guid guid) {
            foreach (KeyValuePair<Guid, MaskableControl> pair in m_controls) {
                if (pair.Value.IsMaskable) {
                    pair.Value.IsMasked = !pair.Key.Equals(guid);
                }
            }
        }

        public virtual void Dispose() {
            m_controls.Remove(m_guid);
            // Rebuilds the stack without this control: ToArray lists the top first, so walking it
            // backwards keeps the order; with A under B, disposing A leaves B, then A is pushed so
            // the pop in UnmaskOtherControls removes it and B stays the only unmasked control.
            if (m_maskingStack.Contains(m_guid)) {
                Guid[] remaining = m_maskingStack.ToArray();
                m_maskingStack.Clear();
                for (int i = remaining.Length - 1; i >= 0; i--) {
                    if (!remaining[i].Equals(m_guid))
                        m_maskingStack.Push(remaining[i]);
                }
                // Re-apply the mask state of whichever control is now on top, or clear all masks.
                m_maskingStack.Push(m_guid);
                UnmaskOtherControls();
            }
        }
    }
}
