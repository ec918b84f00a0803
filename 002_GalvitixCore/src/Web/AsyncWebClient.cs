using System;
using System.ComponentModel;
using System.Threading;
using Galvitix.Core.Logging;

namespace Galvitix.Core.Web
{
    /// <summary>
    /// Asynchronous web client implementation - similar to the default framework <see cref="System.Net.WebClient"/>
    /// implementation but it can be cancellable. Note only one file can be downloaded at a time.
    /// </summary>
    internal class AsyncWebClient : CancellableWebClient
    {
        /// <summary>
        /// We override the InternalDownload to handle thread aborted exceptions since
        /// we are using our own thread.
        /// </summary>
        protected override void InternalDownload(string address, string fileName, object userToken)
        {
            AsyncCompletedEventArgs e;
            try
            {

                // DownloadFile blocks the thread, so cancelling relies on aborting that thread.
                DownloadFile(address, fileName);
                e = new AsyncCompletedEventArgs(null, false, userToken);

            }
            catch (ThreadAbortException)
            {
                // An abort counts as cancelled with no error, so handlers can tell a cancel apart
                // from a failure.
                e = new AsyncCompletedEventArgs(null, true, userToken);
                Thread.ResetAbort();
                if (Log.Debug())
                {
                    Log.Debug("Successfully aborted thread");
                }
            }
            catch (Exception ex)
            {
                // Other failures are passed to handlers in the event args instead of being thrown
                // on the download thread.
                e = new AsyncCompletedEventArgs(ex, false, userToken);
            }

            // Completion is raised exactly once on every path, from the download thread.
            OnDownloadFileCompleted(e);
        }

        // we override the default behavior to wait for our own thread instead of WebClients.

        /// <summary>
        /// Cancels async download
        /// </summary>
        /// <param name="shouldWaitForCancelObj">Should we wait for cancel to complete? (<see cref="bool"/> value to represent)</param>
        public override bool CancelAsyncDownload(object shouldWaitForCancelObj)
        {
            // Without a started thread there is nothing to cancel, so this counts as an immediate
            // success.
            if ((DownloadingThread == null) || DownloadingThread.ThreadState == ThreadState.Unstarted)
            {
                return true;
            }

            DownloadingThread.Abort();

            // The argument must be a boxed bool, otherwise this cast throws.
            var shouldWaitForCancel = (bool) shouldWaitForCancelObj;

            // dont wait infinitely
            return !shouldWaitForCancel || DownloadingThread.Join(CANCEL_DOWNLOAD_TIMEOUT);
        }
    }
}
