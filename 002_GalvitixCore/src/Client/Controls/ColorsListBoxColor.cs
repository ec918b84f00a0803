/*
 * Checkable list entry pairing a brush with an identifying tag; IsChecked changes are announced
 * through PropertyChanged so bound views update.
 */
using System;
using System.Windows.Media;
using System.ComponentModel;

namespace Galvitix.Core.Client.Controls
{
	internal class ColorsListBoxColor : INotifyPropertyChanged
	{
		#region Constructor

		public ColorsListBoxColor(Brush activeBrush, object tag)
		{
			Brush = activeBrush;
			Tag = tag;
		}

		#endregion

		#region IsChecked property

		public bool IsChecked
		{
			get
			{
				return m_isChecked;
			}
			set
			{
				m_isChecked = value;
				if (PropertyChanged != null)
				{
					// Raised on every set, even when the value doesn't change.
					PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
				}
			}
		}
		private bool m_isChecked = false;

		#endregion
		#region Public

		public object Tag { get; set; }
		public Brush Brush { get; set; }

		public override bool Equals(object obj)
		{
			// Identity rests only on Tag: two entries with equal tags are equal, and hash alike
			// below, whatever their brush or checked state.
			return obj.Equals(Tag);
		}

		public override int GetHashCode()
		{
			return Tag.GetHashCode();
		}

		#endregion

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
