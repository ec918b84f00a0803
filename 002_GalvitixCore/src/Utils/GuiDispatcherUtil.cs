using System;
using System.Reflection;
using System.Windows.Threading;

namespace Galvitix.Core.Utils
{
    /// <summary>
    /// Moves calls onto the application's GUI thread. Each method returns true when it made the
    /// call there itself, so the caller, running on another thread, returns; false means the
    /// caller is already on the GUI thread (or there is no application) and goes on.
    /// </summary>
    internal static class GuiDispatcherUtil
    {
        private static Dispatcher GuiDispatcher
        {
            get
            {
                var application = System.Windows.Application.Current;
                return application == null ? null : application.Dispatcher;
            }
        }

        public static bool InvokeMethod(Delegate method, params object[] args)
        {
            Dispatcher dispatcher = GuiDispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                return false;
            }

            dispatcher.Invoke(method, args);
            return true;
        }

        /// <summary>
        /// Sets the property, public or not, of the target on the GUI thread.
        /// </summary>
        public static bool InvokeProperty(object target, string property, object value)
        {
            Dispatcher dispatcher = GuiDispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                return false;
            }

            PropertyInfo propertyInfo = target.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            dispatcher.Invoke(new Action(() => propertyInfo.SetValue(target, value, null)));
            return true;
        }
    }
}
