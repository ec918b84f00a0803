/*
 * Holds image-search options on top of the base query, count and start index, and turns them into
 * "Key:Value" filter strings. The constructor defaults, Clone and IsDefaultOptions each list the
 * same properties, so a new option must be added to all three to keep copies and the default check
 * correct. Filters is rebuilt on every read and can depend on the current primary screen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers.LiveSearch
{
    public class LiveSearchSearchOptions : ProviderSearchOptions
    {
        public int                Width          { get; set; }
        public int                Height         { get; set; }
        public LiveSearchFace     Face           { get; set; }
        public LiveSearchSize     Size           { get; set; }
        public LiveSearchStyle    Style          { get; set; }
        public LiveSearchColor    Color          { get; set; }             
        public LiveSearchSafeSearch  SafeSearch  { get; set; }
        public LiveSearchAspectRatio AspectRation { get; set; }

        /// <summary>
        /// SafeSearch starts at Moderate, not Any, and IsDefaultOptions expects exactly these
        /// values.
        /// </summary>
        public LiveSearchSearchOptions()
        {
            Width  = 0;
            Height = 0;
            Face   = LiveSearchFace.Any;
            Size   = LiveSearchSize.Any;
            Style  = LiveSearchStyle.Any;
            Color  = LiveSearchColor.Any;
            SafeSearch = LiveSearchSafeSearch.Moderate;
            AspectRation = LiveSearchAspectRatio.Any;
        }

        /// <summary>
        /// Returns a new object with the base's Count, Query and StartIndex plus every option of
        /// this class. A property left out here would fall back to its default in the copy.
        /// </summary>
        public override ProviderSearchOptions Clone()
        {
            return new LiveSearchSearchOptions
            {
                Count        = this.Count,
                Query        = this.Query,
                StartIndex   = this.StartIndex,
                Width        = this.Width,
                Height       = this.Height,
                Face         = this.Face,
                Size         = this.Size,
                Style        = this.Style,
                Color        = this.Color,
                SafeSearch   = this.SafeSearch, 
                AspectRation = this.AspectRation
            };
        }

        public override bool IsDefaultOptions
        {
            get
            {
                return Width  == 0
                    && Height == 0
                    && Face   == LiveSearchFace.Any
                    && Size   == LiveSearchSize.Any
                    && Style  == LiveSearchStyle.Any
                    && Color  == LiveSearchColor.Any
                    && SafeSearch   == LiveSearchSafeSearch.Moderate
                    && AspectRation == LiveSearchAspectRatio.Any;
            }
        }

        /// <summary>
        /// Returns an empty array when every option is Any. SafeSearch never adds a filter here,
        /// and Width and Height matter only for ExactSize.
        /// </summary>
        public string[] Filters
        {
            get
            {
                List<string> filters = new List<string>();

                if (Size == LiveSearchSize.Wallpaper)
                {
                    // With no primary screen, a wallpaper request falls back to the Large size
                    // name. Otherwise the screen's pixel size is sent: a 1920×1080 screen adds
                    // "Size:Width:1920" and "Size:Height:1080".
                    if (Screen.PrimaryScreen == null)
                    {
                        filters.Add("Size:" + EnumUtil.EnumToString(LiveSearchSize.Large));
                    }
                    else
                    {
                        System.Drawing.Rectangle primaryScreenBounds = Screen.PrimaryScreen.Bounds;
                        filters.Add("Size:Width:" + primaryScreenBounds.Width);
                        filters.Add("Size:Height:" + primaryScreenBounds.Height);
                    }
                }
                else if (Size == LiveSearchSize.ExactSize)
                {
                    // Exact size sends the Width and Height properties, which are still 0 if the
                    // caller never set them.
                    filters.Add("Size:Width:" + Width);
                    filters.Add("Size:Height:" + Height);
                }
                else if (Size != LiveSearchSize.Any)
                {
                    filters.Add("Size:" + EnumUtil.EnumToString(Size));
                }

                if (Face != LiveSearchFace.Any)
                {
                    filters.Add("Face:" + EnumUtil.EnumToString(Face));
                }

                if (Style != LiveSearchStyle.Any)
                {                                                       
                    filters.Add("Style:" + EnumUtil.EnumToString(Style));
                }

                if (Color != LiveSearchColor.Any)
                {
                    filters.Add("Color:" + EnumUtil.EnumToString(Color));
                }

                if (AspectRation != LiveSearchAspectRatio.Any)
                {
                    filters.Add("Aspect:" + EnumUtil.EnumToString(AspectRation));
                }


                return filters.ToArray();
            }
        }
    }
}
