/*
 * Wraps a PreviewMenu that it creates itself and passes three of its events on to its own
 * subscribers. It also offers write-only setters that push state straight into the menu. Callers
 * subscribe to the controller instead of the menu, and each handler re-raises its event only when
 * someone has subscribed.
 */
using System;
using Galvitix.Core.Client.Controls;

using Colour = System.Drawing.Color;
using Galvitix.Core.Client.Menus;

namespace Galvitix.Core.Controllers.Menus
{
	internal class PreviewMenuController
	{
		private readonly PreviewMenu m_previewMenu;

		public PreviewMenuController()
		{
			m_previewMenu = new PreviewMenu();
			m_previewMenu.Closed += PreviewMenu_Closed;
			m_previewMenu.AlwaysOnTop += PreviewMenu_AlwaysOnTop;
			m_previewMenu.Close += PreviewMenu_Close;
		}
		#region Events

		public event Action AlwaysOnTop;
		public event System.Windows.RoutedEventHandler Closed;
		public event Action Close;

		#endregion

		/// <summary>
		/// The properties only have setters, so no menu state is ever read back through this
		/// controller.
		/// </summary>
		public bool IsOpen { set { m_previewMenu.IsOpen = value; } }
		public bool IsAlwaysOnTop { set { m_previewMenu.IsAlwaysOnTop = value; } }
		public bool IsAlwaysOnTopEnabled { set { m_previewMenu.IsAlwaysOnTopEnabled = value; } }

		private void PreviewMenu_Closed(object sender, System.Windows.RoutedEventArgs e)
		{
			if (Closed != null) Closed(sender, e);
		}

		private void PreviewMenu_AlwaysOnTop()
		{
			if (AlwaysOnTop != null) AlwaysOnTop();
		}

		private void PreviewMenu_Close()
		{
			if (Close != null) Close();
		}
	}
}
