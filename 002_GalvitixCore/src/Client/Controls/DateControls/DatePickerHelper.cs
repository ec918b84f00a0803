using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace Galvitix.Core.Client.Controls.DateControls
{
	/// <summary>
	/// Provides static DatePicker helper methods.
	/// </summary>
	static class DatePickerHelper
	{
		#region IsDescendant

		/// <summary>
		/// Determines whether a visual element is a descendant of an ancestor element.
		/// This should not be used when working with ContextMenu or ToolTip controls.
		/// </summary>
		/// <param name="reference">The ancestor to check.</param>
		/// <param name="node">The current node to check.</param>
		/// <returns>True if node is a descendant of the reference; otherwise false.</returns>
		internal static bool IsDescendant( Visual reference, Visual node )
		{
			// Walks upward from node and returns true if reference is found; a node equal to
			// reference counts as its own descendant.
			bool result = false;
			Visual current = node;

			while( current != null )
			{
				if( current == reference )
				{
					result = true;
					break;
				}

				// NOTE:
				// Don't use VisualTreeHelper.GetParent() in this method
				// or you will receive an exception when your visual 
				// element is inside a ContextMenu or ToolTip.
				//
				// In that instance, you would need to work with FrameworkElement.Parent,
				// which may return a value when your element is in a ContextMenu,
				// but you'd get an InvalidCastException if that element's parent is 
				// not Frameworkelement, i.e., could be a ContentPresenter.
				//
				// This was the most reliable that I could test using the tree control
				// as well as using the spy++ to view the visual tree.
				//
				FrameworkElement element = current as FrameworkElement;
				// Prefers the logical parent and falls back to the visual parent only when there
				// is none.
				Visual parent = null;

				if( element != null )
					parent = element.Parent as Visual;

				if( parent != null )
				{
					current = parent;
				}
				else
				{
					current = VisualTreeHelper.GetParent( current ) as Visual;
				}
			}

			return result;
		}

		#endregion
	}
}
