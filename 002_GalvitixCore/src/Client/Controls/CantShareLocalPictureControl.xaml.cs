/*
 * User control with no logic of its own; its constructor only loads the markup-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galvitix.Core.Client.Controls
{
	/// <summary>
	/// Interaction logic for CantShareLocalPictureControl.xaml
	/// </summary>
	internal partial class CantShareLocalPictureControl : UserControl
	{
		public CantShareLocalPictureControl()
		{
			InitializeComponent();
		}
	}
}
