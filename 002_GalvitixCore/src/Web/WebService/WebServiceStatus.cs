/*
 * Shared static sign-in state for web service calls: whether a user is signed in, that user's id
 * and name, and an event other threads can wait on until sign-in happens. All setters take one
 * lock, while getters read without it. WebServiceURL picks the local or remote base URL from
 * IsLocal.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Web.WebService {
	internal static class WebServiceStatus {
		private static readonly object m_signedInLock = new object();
		private static readonly ManualResetEvent m_signedIn = new ManualResetEvent(false);
		private static bool m_isSignedIn;
		private static int m_signedInUserId;
		private static string m_signedInUserName;

		public static event Action UserSignedOut;

		public static bool IsLocal {
			get;
			set;
		}

		public static string WebServiceURL {
			get {
				return IsLocal ? WebUtil.LocalWebServiceUrl : WebUtil.WebServiceUrl;
			}
		}

		public static bool IsSignedIn {
			get {
				return m_isSignedIn;
			}
			set {
				lock (m_signedInLock) {
					// Assigning the flag and then setting or resetting the event inside one lock
					// keeps them in step. SignedInEvent is signaled exactly when the flag is true.
					if ((m_isSignedIn = value)) m_signedIn.Set();
					else m_signedIn.Reset();
				}
			}
		}

		public static ManualResetEvent SignedInEvent {
			get {
				return m_signedIn;
			}
		}

		public static int SignedInUserId {
			get {
				return m_signedInUserId;
			}
			set {
				lock (m_signedInLock) {
					m_signedInUserId = value;
				}
			}
		}

		public static string SignedInUserName {
			get {
				return m_signedInUserName;
			}
			set {
				lock (m_signedInLock) {
					m_signedInUserName = value;
				}
			}
		}

		public static void FireUserSignedOut() {
			// Only raises the event; IsSignedIn and the user fields are left unchanged.
			if (UserSignedOut != null) UserSignedOut();
		}
	}
}
