/*
 * Plain data holder for one SmugMug image rendition: its pixel size, size in kilobytes, URL and
 * SmugMugSize value.
 */
using System;

namespace Galvitix.Core.Providers.SmugMug.Impl
{
    class SmugMugImageSize
    {        
        public Int32 Width { get; set; }
        public Int32 Height { get; set; }
        public Int32 SizeKb { get; set; }
        public String Url { get; set; }
        public SmugMugSize Size { get; set; }
    }
}
