using System;
using System.Reflection;
using System.Threading;


namespace Galvitix.Core.Utils
{
static   class NetFrameworkUtil
    {
        /// <summary>Gets a value indicating whether System Net 3.5 framework is installed on the current machine.</summary>
        /// <value><c>true</c> if System Net 3.5 framework is installed; otherwise, <c>false</c>.</value>
        /// <returns>True if version 3.5 framework is installed.</returns>
        public static bool IsNet35Sp1
        {
            get
            {
                try
                {
                    // Checks for the WaitOne(int) overload by reflection, since a direct call
                    // would fail to bind where it is absent.
                    Type mreType = typeof(ManualResetEvent);
                    MethodInfo waitOneMethod = mreType.GetMethod("WaitOne", new Type[] { typeof(int) });
                    if (waitOneMethod == null)
                    {
                        return false;
                    }
                }
                catch (Exception)
                {
                    // Any reflection failure is reported as not installed.
                    return false;
                }
                return true;
            }
        }
   }
}
