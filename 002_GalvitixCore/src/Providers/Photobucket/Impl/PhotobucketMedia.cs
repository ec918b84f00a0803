using System;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace Galvitix.Core.Providers.Photobucket.Impl
{
    /// <summary>
    /// Data for a single image or movie
    /// </summary>
    internal class PhotobucketMedia
    {
        /// <summary>
        /// Gets or sets the ID string of the Photo
        /// </summary>
        public string DescriptionId
        {
            get;
            set;
        }

		/// <summary>
		/// Gets or sets the name of the actual file
		/// </summary>
		public string Name
		{
			get;
			set;
		}
		
        /// <summary>
        /// Gets or sets whether the Media is Public
        /// </summary>
        public int Public
        {
            // The number is stored exactly as parsed from the public attribute, and no range is
            // enforced.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the MediaType 
        /// </summary>
        public string MediaType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the User Name 
        /// </summary>
        public string UserName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Browse URL 
        /// </summary>
        public Uri BrowseUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the URL 
        /// </summary>
        public Uri Url
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Album URL 
        /// </summary>
        public Uri AlbumUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the thumbnail image url
        /// </summary>
        public Uri Thumb
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        public string Description
        {
            get;
            set;
        }
        

        /// <summary>
        /// Gets or sets the title of the Photo
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Upload Date of the Photo
        /// </summary>
        public DateTime UploadDate
        {
            // Holds DateTime.MinValue when the reply carried no upload date.
            get;
            set;
        }
        
        /// <see cref="Object.ToString()"/>
        public override string ToString()
        {
            // The dump lists every public property by reflection, so properties added later appear
            // without changes here.
            return GetProperties(this);
        }

        /// <summary>
        /// Obtain the properties of the data
        /// </summary>
        private static string GetProperties(Object data)
        {
            // Reflection runs on the runtime type, so a subclass would also list its own public
            // properties.
            var type = data.GetType();
            var properties = type.GetProperties();
            // The output starts with the full type name, then one "Name: value" line per property.
            // Null values print as empty text.
            var sb = new StringBuilder(type.FullName);
            foreach (PropertyInfo info in properties)
            {
                sb.AppendLine();
                // Property order follows GetProperties, which is not guaranteed to be declaration
                // order.
                sb.AppendFormat(CultureInfo.CurrentCulture, "{0}: {1}", info.Name, info.GetValue(data, null));
            }
            return sb.ToString(); 
        }
    }
}
