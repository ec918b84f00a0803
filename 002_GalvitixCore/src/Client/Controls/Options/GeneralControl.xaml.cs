/*
 * Exposes the general options page's check boxes and text boxes as typed properties, so a caller
 * loads settings by assigning them and reads the user's choices back through the getters. Numeric
 * fields are parsed on every read and fall back to a constant when the text isn't a valid integer.
 * A text-changed handler strips a trailing rejected character from the cache size box.
 */
using System;
using System.Windows.Controls;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Client.Controls.Options
{
    partial class GeneralControl : UserControl
    {
        #region Constants

        /// <summary>
        /// Returned by CacheSize when its text box can't be parsed, for example when it is empty.
        /// </summary>
        private const Int32 DEFAULT_CACHE_SIZE = 500;
        private const Int32 DEFAULT_PROXY_PORT = 80;
        #endregion

        #region Constructor

        public GeneralControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Public properties

        public bool AutoStartOnWindowsLoad
        {
            get { return chkAutoStartOnWindowsLoad.IsChecked.Value; }
            set { chkAutoStartOnWindowsLoad.IsChecked = value; }
        }

        public bool AutoDownloadUpdates
        {
            get { return chkAutoDownloadUpdate.IsChecked.Value; }
            set { chkAutoDownloadUpdate.IsChecked = value; }
        }

        public Int32 CacheSize
        {
            get
            {
                Int32 cacheSize;
                // Example: "750" gives 750, while "" or "12a" gives 500.
                return Int32.TryParse(txtCacheSize.Text, out cacheSize) ? cacheSize : DEFAULT_CACHE_SIZE;
            }
            set
            {
                txtCacheSize.Text = value.ToString();
            }
        }

        public bool LimitCacheSize
        {
            get { return chkLimitCacheSize.IsChecked.Value; }
            set { chkLimitCacheSize.IsChecked = value; }
        }

        public bool UseProxyServer
        {
            get { return chkUseProxy.IsChecked.Value; }
            set { chkUseProxy.IsChecked = value; }
        }

        public String ProxyAddress
        {
            get { return txtAddress.Text.Trim(); }
            set { txtAddress.Text = value; }
        }

        public Int32 ProxyPort
        {
            get
            {
                Int32 proxyPort;
                // Example: " 8080 " is trimmed and gives 8080, while "abc" gives 80.
                return Int32.TryParse(txtPort.Text.Trim(), out proxyPort) ? proxyPort : DEFAULT_PROXY_PORT;
            }
            set
            {
                txtPort.Text = value.ToString();
            }
        }
        #endregion

        #region Events implementation

        private void txtCacheSize_TextChanged(Object sender, TextChangedEventArgs e)
        {
            if (txtCacheSize.Text == "")
            {
                return;
            }
            // Only the last character is checked, so this catches characters typed at the end;
            // setting Text raises this handler again, which then checks the new last character.
            if (!StringUtil.IsNumeric(txtCacheSize.Text[txtCacheSize.Text.Length - 1]))
            {
                txtCacheSize.Text = txtCacheSize.Text.Substring(0, txtCacheSize.Text.Length - 1);
                // Puts the caret back after the remaining text once the character is removed.
                txtCacheSize.SelectionStart = txtCacheSize.Text.Length;
            }
        }
        #endregion
    }
}
