using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using Galvitix.Core.Cache;
using Galvitix.Core.Logging;

namespace Galvitix.Core.Web
{
	/// <summary>
	/// WebClient that runs each download on its own thread and can cancel with a bounded wait.
	/// </summary>
	class CancellableWebClient : WebClient
	{
		#region Consts
		/// <summary>
		/// Milliseconds CancelAsyncDownload waits for IsBusy to clear before giving up.
		/// </summary>
		protected const int CANCEL_DOWNLOAD_TIMEOUT = 1500;
		#endregion

		#region Members
		private DateTime m_startTime;
		#endregion

		#region Constructor
		static CancellableWebClient()
		{
			// Applies process-wide to every ServicePoint, allowing up to 1000 parallel connections
			// per host instead of the small default.
			ServicePointManager.DefaultConnectionLimit = 1000;
		}
		#endregion

		#region Public Properties
		protected Thread DownloadingThread { get; private set; }
		#endregion

		#region Private Methods
		private void StartMeasureTime()
		{
			m_startTime = DateTime.Now;
		}

		private void StopMeasureTime()
		{
			if (Log.Verbose())
			{
				// Elapsed time since the latest StartMeasureTime on this instance.
				Log.Verbose("Download took: {0}", DateTime.Now - m_startTime);
			}
		}

		/// <summary>
		/// Called when a download request is made and this is the parameterized thread start ,
		/// it downloads the file given in the passed parameter. 
		/// </summary>
		/// <param name="downloadParams">Async download params, contains the address, the fileName to save to and the user token</param>
		private void AsyncDownloadFile(object downloadParams)
		{
			// The array order must match the one built in Download: address, fileName, userToken.
			object[] downloadParamsArray = (object[]) downloadParams;
			string address = (string) downloadParamsArray[0];
			string fileName = (string) downloadParamsArray[1];
			object userToken = downloadParamsArray[2];
			InternalDownload(address, fileName, userToken);
		}

		private void CancelAsyncDownloadWithoutResult()
		{
			CancelAsyncDownload(false);
		}
		#endregion

		#region Protected Methods

		protected virtual void InternalDownload(string address, string fileName, object userToken)
		{
			try
			{
				DownloadFileAsync(new Uri(address), fileName, userToken);
			}
			catch (Exception ex)
			{
				// Reports a failure to start through the completion event, so callers get one
				// notification path and the worker thread does not end on an unhandled exception.
				OnDownloadFileCompleted(new AsyncCompletedEventArgs(ex, false, userToken));
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Fire-and-forget: cancels on another thread without waiting, so the caller never blocks.
		/// </summary>
		public void AsyncCancelAsyncDownload()
		{
			Thread cancelDownloadThread = new Thread(new ThreadStart(CancelAsyncDownloadWithoutResult)) {Name = "Cancel download"};
			cancelDownloadThread.Start();
		}

		/// <summary>
		/// The argument must be a bool; any other type fails the cast.
		/// </summary>
		public virtual bool CancelAsyncDownload(object shouldWaitForCancelObj)
		{
			CancelAsync();
			bool shouldWaitForCancel = (bool) shouldWaitForCancelObj;
			if (shouldWaitForCancel)
			{
				DateTime dt = DateTime.Now;
				// Spins without sleeping; returns false if still busy after 1500 ms, true
				// otherwise or when not waiting.
				while (IsBusy)
				{
					if ((DateTime.Now - dt).TotalMilliseconds >= CANCEL_DOWNLOAD_TIMEOUT)
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Called to Download a file from a give address, saves it to the desired file, the download threads starts and this method returns
		/// after the task has been started
		/// </summary>
		/// <param name="address">URL address</param>
		/// <param name="fileName">File to save to</param>
		/// <param name="userToken">User token</param>
		public void Download(string address, string fileName, object userToken)
		{
			StartMeasureTime();
			try
			{
				// Failure to create the folder is only logged; the download still starts and
				// reports its own error.
				string directory = Path.GetDirectoryName(fileName);
				if (!Directory.Exists(directory))
				{
					Directory.CreateDirectory(directory);
				}
			}
			catch (Exception ex)
			{
				if (Log.Error())
				{
					Log.Error("Exception caught while trying to get directory and make sure it exists for requested download", ex);
				}
			}
			object[] downloadParams = {address, fileName, userToken};
			DownloadingThread = new Thread(AsyncDownloadFile);
			// Thread name is the text after the last '/', e.g. "a/b/photo.jpg" gives "Download
			// photo.jpg"; without '/' the whole address is used.
			DownloadingThread.Name = string.Format("Download {0}", address.Substring(address.LastIndexOf("/") + 1));
			DownloadingThread.Start(downloadParams);
		}
		#endregion

		#region Protected Event Handlers

		protected override void OnDownloadFileCompleted(AsyncCompletedEventArgs e)
		{
			// Stops the timer before subscribers run, so their time is not counted.
			StopMeasureTime();
			base.OnDownloadFileCompleted(e);
		}
		#endregion
	}
}
