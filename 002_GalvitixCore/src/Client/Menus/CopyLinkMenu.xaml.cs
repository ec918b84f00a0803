/*
 * Code-behind for a context menu offering copy-image, copy-link and copy-as-HTML items. Item
 * clicks are forwarded as events for the owner to handle. The owner can also set tooltip preview
 * text per link type.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Galvitix.Core.Client.Menus
{
	internal partial class CopyLinkMenu
	{
	  public event Action CopyImage;
    public event Action<CopyLinkType> CopyLink;

    internal enum CopyLinkType
    {
      Plain,
      Html,
    }

    public CopyLinkMenu()
	  {
	    InitializeComponent();
      // Applies the application's default ContextMenu style, found by the ContextMenu type as
      // resource key.
      Style = (Style)FindResource(typeof(ContextMenu));
	  }

    /// <summary>
    /// Shows the code the link type would copy as that menu item's tooltip text; other enum values
    /// are ignored.
    /// </summary>
    public void SetPreviewCode(CopyLinkType linkType, string previewCode)
	  {
      switch (linkType)
	    {
	      case CopyLinkType.Plain:
          txtPlainToolTip.Text = previewCode;
	        break;
        case CopyLinkType.Html:
	        txtHtmlCodeToolTip.Text = previewCode;
	        break;
	    }
	  }

    void CopyImage_Click(object sender, RoutedEventArgs e)
    {
      // With no subscriber, a click does nothing.
      if (CopyImage != null) CopyImage();
    }
	  void CopyLink_Click(object sender, RoutedEventArgs e)
	  {
      if (CopyLink != null) CopyLink(CopyLinkType.Plain);
	  }
    void CopyLinkAsHtml_Click(object sender, RoutedEventArgs e)
    {
      if (CopyLink != null) CopyLink(CopyLinkType.Html);
    }
	}
}
