using System;
using Galvitix.Core.Logging;
using Galvitix.Core.Utils;
using System.Xml.Serialization;

namespace Galvitix.Core.Settings.App
{
    /// <summary>
    /// Represents all miscellaneous settings of Galvitix
    /// </summary>
    public class GeneralSettings
    {
        /// <summary>
        /// Fixed key for encrypting the stored password, shared by every installation.
        /// </summary>
        private const String ENCRYPTION_PASSWORD = "ENCRYPTION_PASSWORD_PLACEHOLDER";

        /// <summary>
        /// Gets or sets the user cache sizes 
        /// </summary>
        public int CacheSize { get; set; }

        /// <summary>
        /// Gets or sets the user name for logging in into Galvitix
        /// </summary>
        public String UserName { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether to limit
        /// the user cache or not.
        /// </summary>
        public bool LimitCacheSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user has signed in 
        /// Galvitix.
        /// </summary>
        public bool SignInPerformed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to have Galvitix running
        /// in Windows startup or not.
        /// </summary>
        public bool RunOnWindowsLogOn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether automatically download and install updates.
        /// </summary>
        public Boolean AutoDownloadUpdate { get; set; }

        /// <summary>
        /// Gets or sets the casted real name of the current user
        /// </summary>
        public String RealName { get; set; }

        /// <summary>
        /// Gets or sets whether proxy server should be used or not
        /// </summary>
        public Boolean UseProxyServer { get; set; }
        
        /// <summary>
        /// Gets or sets http proxy server address
        /// </summary>
        public String ProxyAddress { get; set; }

        /// <summary>
        /// Gets or sets http proxy server port
        /// </summary>
        public Int32 ProxyPort { get; set; }

        /// <summary>
        /// Gets or sets the last date that an update was checked
        /// </summary>
        public String LastUpdate { get; set; }

        /// <summary>
        /// Gets or sets the next date to check for an update
        /// </summary>
        public String NextCheckUpdate { get; set; }

        /// <summary>
        /// Gets or sets the encrypted account password
        /// </summary>
        [XmlIgnore]
        public String Password
        {
            // Any decryption failure, such as a missing or corrupt stored value, gives null
            // instead of an exception.
            get
            {
                try
                {
                    return EncryptionUtil.Decrypt( EncryptedPassword, ENCRYPTION_PASSWORD );
                }
                catch( Exception )
                {
                    return null;
                }
            }
            // If encryption fails, the stored encrypted password is cleared to null.
            set
            {
                try
                {
                    EncryptedPassword = EncryptionUtil.Encrypt( value, ENCRYPTION_PASSWORD );
                }
                catch( Exception )
                {
                    EncryptedPassword = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the password encrypted
        /// </summary>
        public String EncryptedPassword { get; set; }

        /// <summary>
        /// Constructs <see cref="GeneralSettings"/>
        /// </summary>
        public GeneralSettings()
        {
            // Default values
            CacheSize = 500;
            LimitCacheSize = true;
            SignInPerformed = false;
            RunOnWindowsLogOn = false;
            AutoDownloadUpdate = true;
            UserName = null;
            EncryptedPassword = null;
            UseProxyServer = false;
            ProxyAddress = null;
            ProxyPort = 80;

            LastUpdate = null;
            NextCheckUpdate = null;
        }
    }
}
