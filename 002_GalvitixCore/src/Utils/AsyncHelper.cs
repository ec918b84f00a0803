using System;
using System.Threading;

using Galvitix.Core.Logging;

namespace Galvitix.Core.Utils
{
    internal static class AsyncHelper
    {
        /// <summary>
        /// Runs the delegate on a new background worker thread and returns at once. The thread is
        /// MTA, so the delegate may wait on several handles at once; an exception it throws is
        /// logged and goes no further.
        /// </summary>
        public static void FireAndForget(Delegate d, params object[] args)
        {
            var thread = new Thread(() => Invoke(d, args)) { IsBackground = true, Name = "AsyncHelper " + d.Method.Name };
            thread.SetApartmentState(ApartmentState.MTA);
            thread.Start();
        }

        private static void Invoke(Delegate d, object[] args)
        {
            try
            {
                d.DynamicInvoke(args);
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Exception caught in asynchronous call to {0}", d.Method.Name), ex.InnerException ?? ex);
                }
            }
        }
    }
}
