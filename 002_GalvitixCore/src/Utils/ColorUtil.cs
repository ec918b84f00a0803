/*
 * Turns a color string into a WPF Brush through one shared BrushConverter.
 */
using System;
using System.Windows.Media;

namespace Galvitix.Core.Utils
{
    class ColorUtil
    {
        private static readonly BrushConverter ms_brushConverter = new BrushConverter();

        /// <summary>
        /// Any conversion error is logged when Log.Error() allows it and gives null, so callers
        /// must check the result instead of catching an exception.
        /// </summary>
        public static Brush GetBrushFromHex(string hex)
        {
            try
            {
                return (Brush)ms_brushConverter.ConvertFrom(hex);
            }
            catch (Exception ex)
            {
                if (Galvitix.Core.Logging.Log.Error())
                {
                    Galvitix.Core.Logging.Log.Error("Failed parsing brush from hex value", ex);                    
                }
                return null;
            }
        }
    }
}
