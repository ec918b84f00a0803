/*
 * Wraps a photo-hosting REST API behind OAuth 1.0-signed HTTPS calls. Every request URL comes from
 * GenerateUri, which appends the caller's sorted query parameters and then the consumer key,
 * nonce, timestamp, signature method, version and URL-encoded signature. Most public methods check
 * their arguments, build a path such as "user/{id}/tag" and start an asynchronous WebClient or
 * HttpWebRequest. The matching completion callback parses the XML or form-encoded reply and raises
 * the caller's handler. GetMediaMetaData2, GetUserInformation and Search2 instead download
 * synchronously and pass the text or the exception to ResultParser. The login flow saves a token
 * secret in a static file-backed property, and later signed calls such as GetAccessToken and
 * UploadMediaToAlbum read it back, so login must run before them.
 */
namespace Galvitix.Core.Providers.Photobucket.Impl {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.IO;
	using System.IO.IsolatedStorage;
	using System.Linq;
	using System.Net;
	using System.Threading;
	using System.Xml.Linq;
	using Galvitix.Core.Logging;
	using Galvitix.Core.Providers.Photobucket.Impl.Events;
	using Galvitix.Core.Providers.Photobucket.Impl.Results;
	using Galvitix.Core.Utils;

	/// <summary>
	/// Holds the developer key pair used to sign every request, plus one ManualResetEvent that the
	/// upload path waits on; Dispose releases that event.
	/// </summary>
	internal class PhotobucketApi : IDisposable {
		/// <summary>
		/// Delimiter line for the multipart upload body. The Content-Type header declares the
		/// boundary without the leading dashes, and each part starts with "--" plus that boundary,
		/// which is this constant. The closing delimiter adds a trailing "--".
		/// </summary>
		private const String BOUNDARY = "--xYzZY";
		/// <summary>
		/// Reset and waited on by UploadMediaToAlbum, and set by GotRequestStreamForUploadMedia
		/// once the multipart body has been written and its stream closed.
		/// </summary>
		private ManualResetEvent m_done = new ManualResetEvent(false);

		/// <summary>
		/// Both keys are required because GenerateUri feeds them into every signature; a null or
		/// empty value throws ArgumentException here rather than failing later at signing time.
		/// </summary>
		public PhotobucketApi(String developerKey, String privateKey) {
			if (String.IsNullOrEmpty(developerKey)) {
				throw new ArgumentException("Developer Key cannot be null", developerKey);
			}

			if (String.IsNullOrEmpty(privateKey)) {
				throw new ArgumentException("Private Key cannot be null", privateKey);
			}

			DeveloperKey = developerKey;
			PrivateKey = privateKey;
		}

		/// <summary>
		/// Static, so it is shared by every instance. The getter returns the full text of
		/// oauth_token_secret.txt. Opening a file that does not exist throws, so reading this
		/// before a login callback has written the secret raises an exception.
		/// </summary>
		public static String OAuthTokenSecret {
			get {
				using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication()) {
					using (Stream stream = File.OpenRead("oauth_token_secret.txt")) {
						StreamReader sr = new StreamReader(stream);
						String writer = sr.ReadToEnd();
						stream.Close();

						return writer;
					}
				}
			}
			// File.Create truncates any existing file, so each assignment replaces the previous
			// secret completely rather than appending to it.
			set {
				using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication()) {
					using (Stream stream = File.Create("oauth_token_secret.txt")) {
						StreamWriter sr = new StreamWriter(stream);
						sr.Write(value);
						sr.Flush();
						stream.Close();
					}
				}
			}
		}

		public String DeveloperKey { get; private set; }

		public String PrivateKey { get; private set; }

		/// <summary>
		/// Assigned only by GetAccessTokenResponse; until then it is null, and UploadMediaToAlbum
		/// signs with that value.
		/// </summary>
		public String OAuthToken { get; private set; }

		public String Status { get; private set; }

		/// <summary>
		/// Builds "user/{identifier}/tag", adding "/{tagName}" when a tag name is given; for
		/// example "bob" and "sky" give "user/bob/tag/sky". Neither value is escaped here. The
		/// query carries separate, page and perPage before signing.
		/// </summary>
		public void GetMediaTagsForUser(String identifier, String tagName, Boolean separate, Int32 page, Int32 perPage, EventHandler<MediaTagsEventArgs> handler) {
			if (String.IsNullOrEmpty(identifier)) {
				throw new ArgumentException("identifier should not be null or empty.", "identifier");
			}

			if (handler == null) {
				throw new ArgumentNullException("handler", "Event handler cannot be null.");
			}

			String part = String.Format("user/{0}/tag", identifier);
			if (!String.IsNullOrEmpty(tagName)) {
				part = String.Format("{0}/{1}", part, tagName);
			}

			var queryParameters = new List<QueryParameter>();
			queryParameters.Add(new QueryParameter("separate", separate));
			queryParameters.Add(new QueryParameter("page", page));
			queryParameters.Add(new QueryParameter("perPage", perPage));

			String url = this.GenerateUri(part, queryParameters, "GET");
			WebClient client = new WebClient();
			client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(GetMediaTagsForUserCompleted);
			// The handler travels as the download's user token, and the completion method reads it
			// back from e.UserState. A new WebClient per call keeps concurrent requests from
			// sharing event subscriptions.
			client.DownloadStringAsync(new Uri(url), handler);
		}

		/// <summary>
		/// Detaches itself from the client before handling the result. On a transport error it
		/// reports failure with the exception message. Otherwise, success depends on the first
		/// "status" element being "OK", and First throws if no such element exists.
		/// </summary>
		private void GetMediaTagsForUserCompleted(Object sender, DownloadStringCompletedEventArgs e) {
			WebClient client = sender as WebClient;
			if (client == null) {
				if (Log.Error()) {
					Log.Error("PhotobucketApi:GetMediaTagsForUserCompleted - Failed converting sender to WebClient");
				}
			} else {
				client.DownloadStringCompleted -= new DownloadStringCompletedEventHandler(GetMediaTagsForUserCompleted);
			}

			EventHandler<MediaTagsEventArgs> handler = e.UserState as EventHandler<MediaTagsEventArgs>;
			MediaTagsEventArgs args = new MediaTagsEventArgs();
			if (e.Error == null) {
				XDocument xdoc = XDocument.Parse(e.Result);

				args.Succeeded = (xdoc.Descendants("status").First().Value == "OK");

				// Content is a deferred LINQ query, so the name and count elements are read only
				// when the handler enumerates it. A missing element or a non-numeric count throws
				// at that point, not here.
				args.Content = from content in xdoc.Descendants("content")
							   select new PhotobucketMediaTag {
								   Name = content.Element("name").Value,
								   Count = Int32.Parse(content.Element("count").Value, CultureInfo.InvariantCulture)
							   };
			} else {
				args.Succeeded = false;
				args.StatusDescription = e.Error.Message;
			}

			// The handler is null here only when the user state was not an
			// EventHandler<MediaTagsEventArgs>.
			if (handler != null) {
				handler(this, args);
			}
		}

		/// <summary>
		/// Asynchronously fetches the title of the media at the given URL and reports it through
		/// the handler.
		/// </summary>
		public void GetMediaTitle(Uri identifier, EventHandler<GetMediaTitleEventArgs> handler) {
			if (identifier == null) {
				throw new ArgumentNullException("identifier", "identifier cannot be null.");
			}

			if (handler == null) {
				throw new ArgumentNullException("handler", "Event handler cannot be null.");
			}

			String id2 = Uri.EscapeDataString(Uri.EscapeDataString(identifier.ToString()));

			String part = String.Format("media/{0}/title", id2);
			String url = this.GenerateUri(part, null, "GET");
			Uri position = new Uri(url, UriKind.Absolute);

			WebClient client = new WebClient();
			client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(GetMediaTitleCompleted);
			client.DownloadStringAsync(position, handler);
		}

		/// <summary>
		/// An empty body is reported as "Invalid Media URL" instead of being handed to
		/// XDocument.Parse, which would throw on empty input. Otherwise the result is the first
		/// "title" under the first "content" element.
		/// </summary>
		private void GetMediaTitleCompleted(Object sender, DownloadStringCompletedEventArgs e) {
			WebClient client = sender as WebClient;
			if (client == null) {
				if (Log.Error()) {
					Log.Error("PhotobucketApi:GetMediaTitleCompleted - Failed converting sender to WebClient");
				}
			} else {
				client.DownloadStringCompleted -= new DownloadStringCompletedEventHandler(GetMediaTitleCompleted);
			}

			EventHandler<GetMediaTitleEventArgs> handler = e.UserState as EventHandler<GetMediaTitleEventArgs>;
			if (e.Error == null) {
				if (String.IsNullOrEmpty(e.Result)) {
					GetMediaTitleEventArgs args = new GetMediaTitleEventArgs {
						Succeeded = false,
						ErrorMessage = "Invalid Media URL"
					};

					handler(this, args);
					return;
				}

				XDocument xdoc = XDocument.Parse(e.Result);
				String value = xdoc.Descendants("content").First().Descendants("title").First().Value;

				GetMediaTitleEventArgs args1 = new GetMediaTitleEventArgs() {
					Succeeded = true,
					Title = value
				};

				handler(this, args1);
			} else {
				GetMediaTitleEventArgs args2 = new GetMediaTitleEventArgs() {
					ErrorMessage = e.Error.Message,
					Succeeded = false
				};

				handler(this, args2);
			}
		}

		/// <summary>
		/// Same path scheme as GetMediaTitle, with the "meta" suffix; the completion callback
		/// extracts width and height.
		/// </summary>
		public void GetMediaMetaData(Uri identifier, EventHandler<GetMediaMetaDataEventArgs> handler) {
			if (identifier == null) {
				throw new ArgumentNullException("identifier", "identifier cannot be null.");
			}

			if (handler == null) {
				throw new ArgumentNullException("handler", "Event handler cannot be null.");
			}

			String id2 = Uri.EscapeDataString(Uri.EscapeDataString(identifier.ToString()));

			String part = String.Format(CultureInfo.InvariantCulture, "media/{0}/meta", id2);
			String url = this.GenerateUri(part, null, "GET");
			Uri position = new Uri(url, UriKind.Absolute);

			WebClient client = new WebClient();
			client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(GetMediaMetaDataCompleted);
			client.DownloadStringAsync(position, handler);
		}

		/// <summary>
		/// Synchronous variant. Any exception from the download is caught and passed, along with a
		/// null result, to ResultParser, so failures come back inside the result object rather than
		/// being thrown from here.
		/// </summary>
		public GetMetaDataResult GetMediaMetaData2(string identifier) {
			ValidationHelper.ValidateGetMediaMetaDataParams(identifier);

			String id2 = Uri.EscapeDataString(Uri.EscapeDataString(identifier));

			String part = String.Format(CultureInfo.InvariantCulture, "media/{0}/meta", id2);
			String url = this.GenerateUri(part, null, "GET");
			Uri uri = new Uri(url, UriKind.Absolute);

			var client = new WebClient();
			String result = null;
			Exception error = null;

			try {
				result = client.DownloadString(uri);
			} catch(Exception ex) {
				error = ex;
			}

			return ResultParser.ParseGetMediaMetaData(result, error);
		}

		/// <summary>
		/// Synchronous user lookup using the same double escaping and the same error capture as
		/// GetMediaMetaData2.
		/// </summary>
		public GetUserInformationResult GetUserInformation(string userName) {
			ValidationHelper.ValidateGetUserInformationParams(userName);

			String id2 = Uri.EscapeDataString(Uri.EscapeDataString(userName));

			String part = String.Format(CultureInfo.InvariantCulture, "user/{0}", id2);
			String url = this.GenerateUri(part, null, "GET");
			Uri uri = new Uri(url, UriKind.Absolute);

			var client = new WebClient();
			String result = null;
			Exception error = null;

			try {
				result = client.DownloadString(uri);
			} catch (Exception ex) {
				error = ex;
			}

			return ResultParser.ParseGetUserInformation(result, error);
		}

		/// <summary>
		/// Width and height are read from the first "content" element and parsed with the current
		/// culture; a non-numeric value throws inside this callback.
		/// </summary>
		private void GetMediaMetaDataCompleted(Object sender, DownloadStringCompletedEventArgs e) {
			WebClient client = sender as WebClient;
			if (client == null) {
				if (Log.Error()) {
					Log.Error("PhotobucketApi:GetMediaTitleCompleted - Failed converting sender to WebClient");
				}
			} else {
				client.DownloadStringCompleted -= new DownloadStringCompletedEventHandler(GetMediaMetaDataCompleted);
			}

			EventHandler<GetMediaMetaDataEventArgs> handler = e.UserState as EventHandler<GetMediaMetaDataEventArgs>;
			if (e.Error == null) {
				if (String.IsNullOrEmpty(e.Result)) {
					GetMediaMetaDataEventArgs args = new GetMediaMetaDataEventArgs {
						Succeeded = false,
						ErrorMessage = "Invalid Media URL"
					};

					handler(this, args);
					return;
				}

				XDocument xdoc = XDocument.Parse(e.Result);
				Int32 width = Int32.Parse(xdoc.Descendants("content").First().Descendants("width").First().Value);
				Int32 height = Int32.Parse(xdoc.Descendants("content").First().Descendants("height").First().Value);

				GetMediaMetaDataEventArgs args1 = new GetMediaMetaDataEventArgs {
					Succeeded = true,
					Width = width,
					Height = height
				};

				handler(this, args1);
			} else {
				// The transport error is also written to the console before the handler receives
				// it.
				Console.WriteLine(e.Error.Message);
				GetMediaMetaDataEventArgs args2 = new GetMediaMetaDataEventArgs {
					ErrorMessage = e.Error.Message,
					Succeeded = false
				};

				handler(this, args2);
			}
		}

		/// <summary>
		/// Signs with OAuthToken and the stored token secret, so GetAccessToken must have completed
		/// first. The query list is empty, so only the OAuth parameters go in the URL and every
		/// form field travels in the body. The identifier is concatenated into the path unescaped.
		/// The calling thread blocks until the body is written, and only then is the response
		/// requested; requesting it earlier would send an unfinished body.
		/// </summary>
		public void UploadMediaToAlbum(String type, String identifier, Stream uploadFile, String title, String description, String fileName, Boolean scramble, Int32 degrees, Int32 size, EventHandler<UploadEventArgs> handler) {
			if (uploadFile == null) {
				throw new ArgumentNullException("uploadFile");
			}

			var parameters = new List<QueryParameter>();

			var uploadUrl = new Uri(this.GenerateUri("album/" + identifier + "/upload", parameters, "POST", this.OAuthToken, OAuthTokenSecret));

			var request = WebRequest.Create(uploadUrl) as HttpWebRequest;
			request.ContentType = "multipart/form-data; boundary=xYzZY";
			request.Method = "POST";

			var data = new UploadData {
				Degrees = degrees,
				Description = description,
				FileName = fileName,
				Scramble = scramble,
				Size = size,
				Title = title,
				Type = type,
				UploadFile = uploadFile,
				WebRequest = request
			};

			// Locking m_done serializes uploads on one instance, so a second call's Reset cannot
			// interleave with the first call's wait and Set.
			lock (m_done) {
				m_done.Reset();
				request.BeginGetRequestStream(GotRequestStreamForUploadMedia, data);
				m_done.WaitOne();
			}

			var state = new UploadResponseState {
				Request = request,
				Handler = handler
			};

			request.BeginGetResponse(GotResponseFromUploadMedia, state);
		}

		/// <summary>
		/// Copies in 4096-byte chunks until Read returns 0. It starts at the source's current
		/// position and neither rewinds nor closes either stream.
		/// </summary>
		private static void CopyStream(Stream source, Stream target) {
			byte[] array = new byte[4096];
			Int32 count = 0;
			while ((count = source.Read(array, 0, 4096)) > 0) {
				target.Write(array, 0, count);
			}
		}

		/// <summary>
		/// Each field is written as the delimiter, a Content-Disposition line, an empty line and
		/// then the value. The embedded "\r\n\r\n" supplies the line break and the empty line, and
		/// WriteLine ends the value. The file part's header ends with "\r\n" plus WriteLine's line
		/// break, which gives the empty line before the raw bytes. Every file is labelled
		/// "image/jpg".
		/// </summary>
		private void GotRequestStreamForUploadMedia(IAsyncResult result) {
			var data = result.AsyncState as UploadData;
			using (var stream = data.WebRequest.EndGetRequestStream(result)) {
				var writer = new StreamWriter(stream);
				writer.WriteLine(BOUNDARY);
				writer.WriteLine("Content-Disposition: form-data; name=\"type\"\r\n\r\n{0}", data.Type);
				writer.WriteLine(BOUNDARY);
				writer.WriteLine("Content-Disposition: form-data; name=\"title\"\r\n\r\n{0}", data.Title);
				writer.WriteLine(BOUNDARY);
				writer.WriteLine("Content-Disposition: form-data; name=\"description\"\r\n\r\n{0}", data.Description);
				writer.WriteLine(BOUNDARY);
				writer.WriteLine("Content-Disposition: form-data; name=\"scramble\"\r\n\r\n{0}", data.Scramble);
				writer.WriteLine(BOUNDARY);
				writer.WriteLine("Content-Disposition: form-data; name=\"format\"\r\n\r\n{0}", "xml");
				writer.WriteLine(BOUNDARY);
				writer.WriteLine("Content-Disposition: form-data; name=\"degrees\"\r\n\r\n{0}", data.Degrees);
				writer.WriteLine(BOUNDARY);
				writer.WriteLine("Content-Disposition: form-data; name=\"size\"\r\n\r\n{0}", data.Size);
				writer.WriteLine(BOUNDARY);
				writer.WriteLine("Content-Disposition: form-data; name=\"format\"\r\n\r\n{0}", "xml");
				writer.WriteLine(BOUNDARY);
				writer.WriteLine("Content-Disposition: form-data; name=\"uploadfile\"; filename=\"{0}\"\r\nContent-Type: {1}\r\n", data.FileName, "image/jpg");
				// The writer buffers text, so it must be flushed before raw bytes go to
				// BaseStream; otherwise the file bytes would land ahead of the part headers still
				// sitting in the buffer.
				writer.Flush();

				CopyStream(data.UploadFile, writer.BaseStream);

				// The leading "\r\n" ends the file data, and "--xYzZY--" closes the multipart
				// body.
				writer.WriteLine("\r\n" + BOUNDARY + "--");

				writer.Close();
			}

			// Set only after the using block has closed the request stream, which releases the
			// thread blocked in UploadMediaToAlbum.
			m_done.Set();
		}

		/// <summary>
		/// Converts whole seconds since 1970-01-01 to a DateTime with unspecified kind; for
		/// example, "86400" becomes 1970-01-02 00:00. Non-integer text throws.
		/// </summary>
		private static DateTime UnixTimeToDateTime(String timeStamp) {
			Int64 time = Int64.Parse(timeStamp, NumberStyles.Integer, CultureInfo.InvariantCulture);
			DateTime epoc = new DateTime(1970, 1, 1);
			return epoc.AddSeconds(time);
		}


		/// <summary>
		/// A WebException that carries a response, such as an HTTP error status, is not rethrown.
		/// Its response is used instead, so Succeeded is false and StatusDescription holds the
		/// server's text. The exception is rethrown only when there is no response at all.
		/// </summary>
		private void GotResponseFromUploadMedia(IAsyncResult result) {
			var state = result.AsyncState as UploadResponseState;
			HttpWebResponse response;
			try {
				response = state.Request.EndGetResponse(result) as HttpWebResponse;
			} catch (WebException ex) {
				response = ex.Response as HttpWebResponse;
				if (response == null) {
					throw;
				}
			}

			if (state.Handler != null) {
				var args = new UploadEventArgs {
					Succeeded = response.StatusCode == HttpStatusCode.OK,
					StatusDescription = response.StatusDescription
				};

				// On success, the reply's first "content" element supplies the media fields
				// through attributes and child elements; the upload date uses the string overload
				// of UnixTimeToDateTime.
				if (args.Succeeded) {
					using (var stream = response.GetResponseStream()) {
						using (var reader = new StreamReader(stream)) {
							String source = reader.ReadToEnd();
							XDocument xdoc = XDocument.Parse(source);
							var content = xdoc.Descendants("content").First();

							args.Content = new PhotobucketMedia {
								DescriptionId = content.Attribute("description_id").Value,
								Name = content.Attribute("name").Value,
								Public = Int32.Parse(content.Attribute("public").Value, CultureInfo.InvariantCulture),
								UserName = content.Attribute("username").Value,
								UploadDate = UnixTimeToDateTime(content.Attribute("uploaddate").Value),
								BrowseUrl = new Uri(content.Element("browseurl").Value),
								Url = new Uri(content.Element("url").Value),
								Thumb = new Uri(content.Element("thumb").Value),
								Description = content.Element("description").Value,
								Title = content.Element("title").Value,
							};
						}
					}
				}

				state.Handler(this, args);
			}

			// The response is closed after the handler returns, and also when no handler was
			// supplied.
			response.Close();
		}
		
		/// <summary>
		/// Starts the first OAuth step with a POST to "login/request", signed with an empty token
		/// and secret. The handler may be null; LoginTokenResponse checks for that.
		/// </summary>
		public void LogOnTokenRequest(String nextStep, EventHandler<LogOnRequestEventArgs> handler) {
			String url = this.GenerateUri("login/request", null, "POST");
			HttpWebRequest request = WebRequest.Create(new Uri(url)) as HttpWebRequest;
			request.Method = "POST";

			var state = new LoginTokenRequestState {
				Request = request,
				Handler = handler,
				NextStep = nextStep
			};

			request.BeginGetResponse(LoginTokenResponse, state);
		}

		/// <summary>
		/// Second OAuth step: signs "login/access" with the request token and the secret saved by
		/// LoginTokenResponse. GenerateUri takes the token only as a signing input, so it is
		/// appended to the query by hand afterwards.
		/// </summary>
		public void GetAccessToken(String token, EventHandler<AccessTokenEventArgs> handler) {
			if (String.IsNullOrEmpty(token)) {
				throw new ArgumentException("token cannot be null or empty", "token");
			}

			if (handler == null) {
				throw new ArgumentNullException("handler", "handler cannot be null.");
			}

			String url = this.GenerateUri("login/access", null, "POST", token, OAuthTokenSecret);
			url += "&" + "oauth_token=" + token;
			HttpWebRequest request = WebRequest.Create(new Uri(url)) as HttpWebRequest;
			request.Method = "POST";

			var data = new GetAccessTokenData {
				Request = request,
				Handler = handler
			};

			// GetAccessTokenResponse runs exactly once. The callback handles asynchronous
			// completion, and the caller's thread handles synchronous completion, for which the
			// callback skips the work.
			var result = request.BeginGetResponse(r => { if (!r.CompletedSynchronously) { GetAccessTokenResponse(r); } }, data);
			if (result.CompletedSynchronously) {
				GetAccessTokenResponse(result);
			}
		}

		/// <summary>
		/// Posts a tag region on a media item without reporting a result. The tag may be at most 50
		/// characters, and each corner coordinate must be a fraction from 0 to 1 inclusive, for
		/// example 0.25.
		/// </summary>
		public void AddMediaTag(String identifier, String tag, Single topLeftX, Single topLeftY, Single bottomRightX, Single bottomRightY, String contact, Uri tagUrl) {
			if (tag.Length > 50) {
				throw new ArgumentException("tag can be a maximum of 50 characters.", "tag");
			}

			if (topLeftX < 0 || topLeftX > 1) {
				throw new ArgumentOutOfRangeException("topLeftX", "topLeftX must be between 0 and 1.");
			}

			if (topLeftY < 0 || topLeftY > 1) {
				throw new ArgumentOutOfRangeException("topLeftY", "topLeftY must be between 0 and 1.");
			}

			if (bottomRightX < 0 || bottomRightX > 1) {
				throw new ArgumentOutOfRangeException("bottomRightX", "bottomRightX must be between 0 and 1.");
			}

			if (bottomRightY < 0 || bottomRightY > 1) {
				throw new ArgumentOutOfRangeException("bottomRightY", "bottomRightY must be between 0 and 1.");
			}

			String part = String.Format(CultureInfo.InvariantCulture, "media/{0}/tag", identifier);
			var queryParameters = new List<QueryParameter>();
			queryParameters.Add(new QueryParameter("tag", Uri.EscapeDataString(tag)));
			// Invariant formatting keeps the decimal point a '.', so 0.25 is sent as "0.25" in
			// every locale rather than "0,25".
			queryParameters.Add(new QueryParameter("topleftx", topLeftX.ToString(CultureInfo.InvariantCulture)));
			queryParameters.Add(new QueryParameter("toplefty", topLeftY.ToString(CultureInfo.InvariantCulture)));
			queryParameters.Add(new QueryParameter("bottomrightx", bottomRightX.ToString(CultureInfo.InvariantCulture)));
			queryParameters.Add(new QueryParameter("bottomrighty", bottomRightY.ToString(CultureInfo.InvariantCulture)));
			if (!String.IsNullOrEmpty(contact)) {
				queryParameters.Add(new QueryParameter("contact", Uri.EscapeDataString(contact)));
			}

			if (tagUrl != null) {
				queryParameters.Add(new QueryParameter("tagurl", tagUrl));
			}

			String url = this.GenerateUri(part, queryParameters, "POST");

			HttpWebRequest request = WebRequest.Create(new Uri(url)) as HttpWebRequest;
			request.Method = "POST";
			request.BeginGetResponse(AddMediaTagResponse, request);
		}

		/// <summary>
		/// Only ends the request and closes the response; no handler is told the outcome.
		/// </summary>
		private void AddMediaTagResponse(IAsyncResult result) {
			HttpWebRequest request = result.AsyncState as HttpWebRequest;
			request.EndGetResponse(result).Close();
		}

		/// <summary>
		/// Checks that number and perPage are between 1 and 200, that page is at least 1 and that
		/// secondaryPerPage is at most 200. The identifier is URL-encoded, or "-" when empty, and
		/// the result type is lowercased into the path. recentFirst is sent as 1 or 0. The running
		/// WebClient is returned to the caller.
		/// </summary>
		public WebClient Search(String identifier, Int32 number, Int32 perPage, Int32 page, Int32 offset, Int32 secondaryPerPage, PhotobucketResultType type, Boolean recentFirst, EventHandler<SearchCompletedEventArgs> handler) {
			if (number <= 0 || number > 200) {
				throw new ArgumentOutOfRangeException("number", "number must be between 1 and 200.");
			}

			if (perPage <= 0 || perPage > 200) {
				throw new ArgumentOutOfRangeException("perPage", "perPage must be between 1 and 200.");
			}

			if (page <= 0) {
				throw new ArgumentOutOfRangeException("page", "page must be greater than 0.");
			}

			if (secondaryPerPage > 200) {
				throw new ArgumentOutOfRangeException("secondaryPerPage", "secondaryPerPage must be between 0 and 200.");
			}

			if (handler == null) {
				throw new ArgumentNullException("handler", "handler cannot be null.");
			}

			var queryParameters = new List<QueryParameter>();
			queryParameters.Add(new QueryParameter("num", number));
			queryParameters.Add(new QueryParameter("perpage", perPage));
			queryParameters.Add(new QueryParameter("page", page));
			queryParameters.Add(new QueryParameter("offset", offset));
			queryParameters.Add(new QueryParameter("secondaryperpage", secondaryPerPage));
			queryParameters.Add(new QueryParameter("recentfirst", (recentFirst ? 1 : 0)));

			identifier = String.IsNullOrEmpty(identifier) ? "-" : HttpUtility.UrlEncode(identifier);
			String part = String.Format("search/{0}/{1}", identifier, type.ToString().ToLower());
			Uri url = new Uri(this.GenerateUri(part, queryParameters, "GET"));
			WebClient client = SearchUsingWebClient(handler, url);
			return client;
		}

		/// <summary>
		/// Synchronous search with the same URL construction as Search. Argument checks are
		/// delegated to ValidationHelper, and a download exception is passed to ResultParser with
		/// an empty result string instead of propagating.
		/// </summary>
		public SearchResult Search2(string identifier, int number, int perPage, int page, int offset, int secondaryPerPage, PhotobucketResultType type, bool recentFirst) {
			ValidationHelper.ValidateSearchParams(number, perPage, page, offset,
				secondaryPerPage);

			var queryParameters = new List<QueryParameter>();
			queryParameters.Add(new QueryParameter("num", number));
			queryParameters.Add(new QueryParameter("perpage", perPage));
			queryParameters.Add(new QueryParameter("page", page));
			queryParameters.Add(new QueryParameter("offset", offset));
			queryParameters.Add(new QueryParameter("secondaryperpage", secondaryPerPage));
			queryParameters.Add(new QueryParameter("recentfirst", (recentFirst ? 1 : 0)));

			identifier = String.IsNullOrEmpty(identifier) ? "-" : HttpUtility.UrlEncode(identifier);
			var part = String.Format("search/{0}/{1}", identifier, type.ToString().ToLower());
			Uri url = new Uri(this.GenerateUri(part, queryParameters, "GET"));
			var client = new WebClient();

			try {
				String result = client.DownloadString(url);
				return ResultParser.ParseSearchResult(result, null);
			} catch(Exception ex) {
				return ResultParser.ParseSearchResult(string.Empty, ex);
			}
		}
		/// <summary>
		/// Starts the download with the handler as user state; SearchCompleted recovers it and
		/// detaches itself from the client.
		/// </summary>
		private static WebClient SearchUsingWebClient(EventHandler<SearchCompletedEventArgs> handler, Uri uri) {
			WebClient client = new WebClient();
			client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(SearchCompleted);
			client.DownloadStringAsync(uri, handler);
			return client;

		}

		/// <summary>
		/// Same range checks as Search, except that secondaryPerPage must also be at least 0.
		/// Unlike Search, recentFirst is sent as bool.ToString() ("True" or "False") and a
		/// non-empty identifier goes into the path unencoded.
		/// </summary>
		public WebClient SearchGroupAlbums(string identifier, int number, int perPage, int page, int offset, int secondaryPerPage, bool recentFirst, EventHandler<SearchGroupAlbumsEventArgs> handler) {
			if (number <= 0 || number > 200) {
				throw new ArgumentOutOfRangeException("number", "number must be between 1 and 200.");
			}

			if (perPage <= 0 || perPage > 200) {
				throw new ArgumentOutOfRangeException("perPage", "perPage must be between 1 and 200.");
			}

			if (page <= 0) {
				throw new ArgumentOutOfRangeException("page", "page must be greater than 0.");
			}

			if (secondaryPerPage < 0 || secondaryPerPage > 200) {
				throw new ArgumentOutOfRangeException("secondaryPerPage", "secondaryPerPage must be between 0 and 200.");
			}

			if (handler == null) {
				throw new ArgumentNullException("handler", "handler cannot be null.");
			}

			var queryParameters = new List<QueryParameter>();
			queryParameters.Add(new QueryParameter("num", number));
			queryParameters.Add(new QueryParameter("perpage", perPage));
			queryParameters.Add(new QueryParameter("page", page));
			queryParameters.Add(new QueryParameter("offset", offset));
			queryParameters.Add(new QueryParameter("secondaryperpage", secondaryPerPage));
			queryParameters.Add(new QueryParameter("recentfirst", recentFirst.ToString()));

			if (String.IsNullOrEmpty(identifier)) {
				identifier = "-";
			}

			var part = "search/" + identifier + "/group";
			var url = new Uri(this.GenerateUri(part, queryParameters, "GET"));

			var client = new WebClient();
			// The lambda captures the handler, so no user state is passed. On error, Groups is
			// empty and StatusDescription holds the exception message. Groups is a deferred query
			// over the "groups" elements, so its fields are parsed only when the handler
			// enumerates it.
			client.DownloadStringCompleted += (sender, args) => {
				var xdoc = args.Error == null ? XDocument.Parse(args.Result) : null;
				var content = xdoc == null ? null : xdoc.Descendants("content").First();

				var eventArgs = new SearchGroupAlbumsEventArgs {
					StatusDescription = args.Error == null ? null : args.Error.Message,
					Succeeded = args.Error == null,
					Groups = content == null ? Enumerable.Empty<PhotobucketGroup>() : from media in content.Descendants("groups")
							 select new PhotobucketGroup {
								 Id = int.Parse(media.Element("id").Value, NumberStyles.Integer, CultureInfo.InvariantCulture),
								 Name = media.Element("name").Value,
								 Description = media.Element("description").Value,
								 Url = new Uri(media.Element("url").Value, UriKind.Absolute),
								 ThumbUrl = new Uri(media.Element("thumbUrl").Value, UriKind.Absolute),
								 Uploads = int.Parse(media.Element("numUploads").Value, NumberStyles.Integer, CultureInfo.InvariantCulture),
								 Users = int.Parse(media.Element("numUsers").Value, NumberStyles.Integer, CultureInfo.InvariantCulture)
							 }
				};
				handler(this, eventArgs);
			};

			client.DownloadStringAsync(url);
			return client;
		}

		/// <summary>
		/// Reuses SearchCompleted, so the featured list is parsed exactly like a search reply.
		/// </summary>
		public void GetFeaturedMedia(EventHandler<SearchCompletedEventArgs> handler) {
			String url = this.GenerateUri("featured", null, "GET");
			WebClient client = new WebClient();
			client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(SearchCompleted);
			client.DownloadStringAsync(new Uri(url), handler);
		}

		/// <summary>
		/// Out-of-range paging is clamped instead of rejected: page 0 becomes 1 and perPage 500
		/// becomes 200. An empty type becomes "all". The identifier is inserted into the path
		/// unescaped.
		/// </summary>
		public void GetRecentUserMedia(String identifier, Int32 page, Int32 perPage, String type, EventHandler<MediaEventArgs> handler) {
			page = Math.Max(1, page);
			perPage = Math.Max(1, perPage);
			perPage = Math.Min(200, perPage);

			if (String.IsNullOrEmpty(type)) {
				type = "all";
			}

			var queryParameters = new List<QueryParameter>();
			queryParameters.Add(new QueryParameter("page", page));
			queryParameters.Add(new QueryParameter("perpage", perPage));
			queryParameters.Add(new QueryParameter("type", type));

			String url = this.GenerateUri("user/" + identifier + "/search", queryParameters, "GET");
			WebClient client = new WebClient();
			client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(GetRecentUserMediaCompleted);
			client.DownloadStringAsync(new Uri(url), handler);
		}

		/// <summary>
		/// Static, so the handler is raised with a null sender. Paging values come from attributes
		/// of the first "content" element, and Content is a deferred query over its "media"
		/// descendants.
		/// </summary>
		private static void GetRecentUserMediaCompleted(Object sender, DownloadStringCompletedEventArgs e) {
			MediaEventArgs eventArgs;


			if (e.Error == null) {
				XDocument xdoc = XDocument.Parse(e.Result);


				XElement status = xdoc.Descendants("status").First();

				XElement content = xdoc.Descendants("content").First();
				eventArgs = new MediaEventArgs {
					Succeeded = (status.Value == "OK"),
					Page = Int32.Parse(content.Attribute("page").Value, CultureInfo.InvariantCulture),
					PerPage = Int32.Parse(content.Attribute("perpage").Value, CultureInfo.InvariantCulture),
					TotalPages = Int32.Parse(content.Attribute("totalpages").Value, CultureInfo.InvariantCulture),
					UserName = content.Attribute("username").Value
				};

				eventArgs.Content = from media in content.Descendants("media")
									select new PhotobucketMedia {
										DescriptionId = media.Attribute("description_id").Value,
										Name = media.Attribute("name").Value,
										Public = Int32.Parse(media.Attribute("public").Value, CultureInfo.InvariantCulture),
										MediaType = media.Attribute("type").Value,
										UserName = media.Attribute("username").Value,
										BrowseUrl = new Uri(media.Element("browseurl").Value),
										Url = new Uri(media.Element("url").Value),
										AlbumUrl = new Uri(media.Element("albumurl").Value),
										Thumb = new Uri(media.Element("thumb").Value),
										Description = media.Element("description").Value,
										Title = media.Element("title").Value,
									};
			} else {
				eventArgs = new MediaEventArgs {
					Succeeded = false,
					StatusDescription = e.Error.Message
				};
			}

			EventHandler<MediaEventArgs> handler = e.UserState as EventHandler<MediaEventArgs>;
			handler(null, eventArgs);
		}

		/// <summary>
		/// Passes either the body or the exception to ReturnSearchResults; the body is left null
		/// whenever e.Error is set, because reading e.Result after an error throws.
		/// </summary>
		private static void SearchCompleted(Object sender, DownloadStringCompletedEventArgs e) {
			WebClient client = sender as WebClient;
			if (client == null) {
				if (Log.Error()) {
					Log.Error("PhotobucketApi:GetMediaTitleCompleted - Failed converting sender to WebClient");
				}
			} else {
				client.DownloadStringCompleted -= new DownloadStringCompletedEventHandler(SearchCompleted);
			}

			Exception error = e.Error;
			String searchResult = null;
			if (e.Error == null) {
				searchResult = e.Result;
			}

			EventHandler<SearchCompletedEventArgs> handler = e.UserState as EventHandler<SearchCompletedEventArgs>;

			ReturnSearchResults(searchResult, error, handler);
		}

		/// <summary>
		/// A successful reply is read from the first "result" element. A missing page, perpage,
		/// totalpages or totalresults attribute becomes 0 instead of throwing. Primary and
		/// secondary media are deferred queries that tolerate a missing albumurl element and a
		/// missing uploaddate attribute. A SecurityException gets a fixed message, and any other
		/// error passes its own message through.
		/// </summary>
		private static void ReturnSearchResults(String searchResultString, Exception error, EventHandler<SearchCompletedEventArgs> handler) {
			SearchCompletedEventArgs args;
			if (error == null) {
				XDocument xdoc = XDocument.Parse(searchResultString);
				var result = xdoc.Descendants("result").First();
				var pageAttribute = result.Attribute("page");
				var perPageAttribute = result.Attribute("perpage");
				var totalPagesAttribute = result.Attribute("totalpages");
				var totalResultsAttribute = result.Attribute("totalresults");
				args = new SearchCompletedEventArgs {
					Succeeded = true,
					Page = pageAttribute == null ? 0 : Int32.Parse(pageAttribute.Value, CultureInfo.InvariantCulture),
					PerPage = perPageAttribute == null ? 0 : Int32.Parse(perPageAttribute.Value, CultureInfo.InvariantCulture),
					TotalPages = totalPagesAttribute == null ? 0 : Int64.Parse(totalPagesAttribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture),
					TotalResults = totalResultsAttribute == null ? 0 : Int64.Parse(totalResultsAttribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture),
				};

				args.PrimaryMedia = from media in xdoc.Descendants("primary").Descendants("media")
									select new PhotobucketMedia {
										DescriptionId = media.Attribute("description_id").Value,
										Name = media.Attribute("name").Value,
										Public = Int32.Parse(media.Attribute("public").Value, CultureInfo.InvariantCulture),
										MediaType = media.Attribute("type").Value,
										UserName = media.Attribute("username").Value,
										BrowseUrl = new Uri(media.Element("browseurl").Value),
										Url = new Uri(media.Element("url").Value),
										AlbumUrl = media.Element("albumurl") == null ? null : new Uri(media.Element("albumurl").Value),
										Thumb = new Uri(media.Element("thumb").Value),
										Description = media.Element("description").Value,
										Title = media.Element("title").Value,
										UploadDate = UnixTimeToDateTime(media.Attribute("uploaddate"))
									};

				args.SecondaryMedia = from media in xdoc.Descendants("secondary").Descendants("media")
									  select new PhotobucketMedia {
										  DescriptionId = media.Attribute("description_id").Value,
										  Name = media.Attribute("name").Value,
										  Public = Int32.Parse(media.Attribute("public").Value, CultureInfo.InvariantCulture),
										  MediaType = media.Attribute("type").Value,
										  UserName = media.Attribute("username").Value,
										  BrowseUrl = new Uri(media.Element("browseurl").Value),
										  Url = new Uri(media.Element("url").Value),
										  AlbumUrl = media.Element("albumurl") == null ? null : new Uri(media.Element("albumurl").Value),
										  Thumb = new Uri(media.Element("thumb").Value),
										  Description = media.Element("description").Value,
										  Title = media.Element("title").Value,
										  UploadDate = UnixTimeToDateTime(media.Attribute("uploaddate"))
									  };
			} else if (error is System.Security.SecurityException) {
				args = new SearchCompletedEventArgs {
					StatusDescription = "Security error accessing Photobuck service.",
					Succeeded = false
				};

			} else {
				args = new SearchCompletedEventArgs {
					StatusDescription = error.Message,
					Succeeded = false
				};
			}

			handler(null, args);
		}

		/// <summary>
		/// Returns DateTime.MinValue for a missing or empty attribute, so an absent upload date
		/// does not throw; "0" gives 1970-01-01 00:00.
		/// </summary>
		private static DateTime UnixTimeToDateTime(XAttribute attribute) {
			if (attribute == null) {
				return DateTime.MinValue;
			}

			String timeValue = attribute.Value;
			if(string.IsNullOrEmpty(timeValue)) {
				return DateTime.MinValue;
			}

			Int64 time = Int64.Parse(timeValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
			DateTime epoc = new DateTime(1970,1,1,0,0,0,0);
			return epoc.AddSeconds(time);
		}

		/// <summary>
		/// Accepts GET, PUT, POST or DELETE in any letter case and throws otherwise. The text/xml
		/// content type is set only when the method is exactly "POST". For synchronous completion
		/// the handler is raised on the caller's thread with the response; asynchronous completion
		/// goes through Pong.
		/// </summary>
		public void Ping(String httpMethod, EventHandler<HttpWebResponseEventArgs> handler) {
			var validMethods = new[] { "GET", "PUT", "POST", "DELETE" };
			if (!validMethods.Contains(httpMethod.ToUpper(CultureInfo.InvariantCulture))) {
				throw new ArgumentException("unsupported HTTP method " + httpMethod, "httpMethod");
			}

			String url = "";
			if (String.Compare(httpMethod, "POST2", StringComparison.OrdinalIgnoreCase) == 0) {
				url = "https://api.photobucket.com/ping";
			} else {
				url = this.GenerateUri("ping", null, httpMethod);
			}

			var state = new PingResponse {
				Request = WebRequest.Create(new Uri(url)) as HttpWebRequest,
				Handler = handler
			};
			state.Request.Method = httpMethod;

			if (httpMethod == "POST") {
				state.Request.ContentType = "text/xml";
			}

			var result = state.Request.BeginGetResponse(r => { if (!r.CompletedSynchronously) { Pong(r); } }, state);
			if (result.CompletedSynchronously) {
				var eventArgs = new HttpWebResponseEventArgs ();
				eventArgs.Response = state.Request.EndGetResponse(result) as HttpWebResponse;
				handler(this, eventArgs);
			}
		}

		/// <summary>
		/// Raises the handler with the response and closes it afterwards, so the handler must
		/// finish reading the response before it returns.
		/// </summary>
		private void Pong(IAsyncResult result) {
			var state = result.AsyncState as PingResponse;
			if (state.Handler == null) {
				return;
			}

			var eventArgs = new HttpWebResponseEventArgs();
			eventArgs.Response = state.Request.EndGetResponse(result) as HttpWebResponse;
			state.Handler(this, eventArgs);
			eventArgs.Response.Close();
		}

		/// <summary>
		/// Sorts the caller's list in place with QueryParameterComparer, then joins the pairs as
		/// "?a=1&amp;b=2" in that order. Names and values are concatenated exactly as their text
		/// forms, with no escaping here, so callers must escape values beforehand.
		/// </summary>
		private static String GenerateQueryParameters(List<QueryParameter> queryParameters) {
			if (queryParameters == null || queryParameters.Count == 0) {
				return String.Empty;
			}

			queryParameters.Sort(new QueryParameterComparer());
			
			Boolean firstParam = true;
			String returnValue = String.Empty;

			foreach (var item in queryParameters) {
				if (firstParam) {
					returnValue += "?" + item.Name + "=" + item.Value;
					firstParam = false;
				} else {
					returnValue += "&" + item.Name + "=" + item.Value;
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Used for calls made without a user token; signs with an empty token and secret.
		/// </summary>
		private String GenerateUri(String part, List<QueryParameter> queryParameters, String httpMethod) {
			return GenerateUri(part, queryParameters, httpMethod, String.Empty, String.Empty);
		}

		/// <summary>
		/// Builds the URL twice. The first pass, with only the caller's parameters, is the URI that
		/// gets signed. The six OAuth parameters are then added to the same list and the URL is
		/// rebuilt from it. A non-null list passed in comes back holding those OAuth entries, so
		/// reusing it for another call would carry stale nonce and signature values.
		/// </summary>
		private String GenerateUri(String part, List<QueryParameter> queryParameters, String httpMethod, String token, String tokenSecret) {
			String url = "https://api.photobucket.com/" + part;
			url += GenerateQueryParameters(queryParameters);

			Uri uri = new Uri(url);
			var oauth = new OAuthBase();
			String nonce = oauth.GenerateNonce();
			String timeStamp = oauth.GenerateTimestamp();
			String signature = oauth.GenerateSignature(uri, this.DeveloperKey, this.PrivateKey, token, tokenSecret, httpMethod, timeStamp, nonce);
			// The signature is URL-encoded before it is placed in the query, because
			// GenerateQueryParameters does no escaping of its own.
			signature = HttpUtility.UrlEncode(signature);

			if (queryParameters == null) {
				queryParameters = new List<QueryParameter>();
			}

			queryParameters.Add(new QueryParameter("oauth_consumer_key", this.DeveloperKey));
			queryParameters.Add(new QueryParameter("oauth_nonce", nonce));
			queryParameters.Add(new QueryParameter("oauth_timestamp", timeStamp));
			queryParameters.Add(new QueryParameter("oauth_signature_method", "HMAC-SHA1"));
			queryParameters.Add(new QueryParameter("oauth_version", "1.0"));
			queryParameters.Add(new QueryParameter("oauth_signature", signature));

			url = "https://api.photobucket.com/" + part + GenerateQueryParameters(queryParameters);
			return url;
		}

		/// <summary>
		/// Splits the form-encoded body on '&amp;' and then '='. For example,
		/// "oauth_token=t&amp;username=u" sets OAuthToken to "t" and UserName to "u". Unknown keys
		/// are ignored, and only homeurl is URL-decoded. The token is kept on this instance and the
		/// secret goes to the static store, for use by later signed calls such as uploads.
		/// </summary>
		private void GetAccessTokenResponse(IAsyncResult result) {
			var data = result.AsyncState as GetAccessTokenData;

			HttpWebRequest request = data.Request;
			HttpWebResponse response = request.EndGetResponse(result) as HttpWebResponse;
			var args = new AccessTokenEventArgs();
			if (response.StatusCode == HttpStatusCode.OK) {
				args.Succeeded = true;

				using (Stream stream = response.GetResponseStream()) {
					using (StreamReader reader = new StreamReader(stream)) {
						String oauthResult = reader.ReadToEnd();

						String[] values = oauthResult.Split('&');
						foreach (String item in values) {
							String[] pair = item.Split('=');
							switch (pair[0]) {
								case "oauth_token":
									args.OAuthToken = pair[1];
									this.OAuthToken = pair[1];
									break;
								case "oauth_token_secret":
									args.OAuthTokenSecret = pair[1];
									OAuthTokenSecret = pair[1];
									break;
								case "username":
									args.UserName = pair[1];
									break;
								case "subdomain":
									args.SubDomain = pair[1];
									break;
								case "homeurl":
									String value = Galvitix.Core.Utils.HttpUtility.UrlDecode(pair[1]);
									args.HomeUrl = new Uri(value);
									break;
							}
						}
					}
				}
			} else {
				// Reached only for a non-OK status that EndGetResponse did not raise as an
				// exception.
				args.Succeeded = false;
				args.StatusDescription = response.StatusDescription;
			}

			data.Handler(this, args);

			response.Close();
		}

		/// <summary>
		/// The whole body is parsed only when a handler was supplied, so the request token secret
		/// is saved to OAuthTokenSecret, for GetAccessToken to sign with, only in that case.
		/// </summary>
		private void LoginTokenResponse(IAsyncResult result) {
			var state = result.AsyncState as LoginTokenRequestState;
			HttpWebRequest request = state.Request;
			HttpWebResponse response = request.EndGetResponse(result) as HttpWebResponse;

			if (state.Handler != null) {
				var args = new LogOnRequestEventArgs {
					Succeeded = response.StatusCode == HttpStatusCode.OK,
					StatusDescription = response.StatusDescription
				};

				if (args.Succeeded) {
					using (var stream = response.GetResponseStream()) {
						using (var reader = new StreamReader(stream)) {
							String response1 = reader.ReadToEnd();
							// The body is form-encoded, as in
							// "oauth_token=a&oauth_token_secret=b&x=y". There the prefix starts at
							// 14, the secret at 33 and the next '&' at 34, giving "b". When the
							// secret is the last pair, it runs to the end of the body.
							String tokenSecretPrefix = "oauth_token_secret=";

							var tokenSecretStartIndex = response1.IndexOf(tokenSecretPrefix, StringComparison.OrdinalIgnoreCase);
							if (tokenSecretStartIndex >= 0) {
								var tokenSecretEndIndex = response1.IndexOf('&', tokenSecretStartIndex);
								if (tokenSecretEndIndex < 0) {
									tokenSecretEndIndex = response1.Length;
								}
								var tokenSecret = response1.Substring(tokenSecretStartIndex + tokenSecretPrefix.Length, tokenSecretEndIndex - tokenSecretStartIndex - tokenSecretPrefix.Length);
								OAuthTokenSecret = tokenSecret;
							}
						}
					}
				}

				if (state.Handler != null) {
					state.Handler(this, args);
				}
			}

			response.Close();
		}

		#region IDisposable Members

		/// <summary>
		/// After disposal m_done is null, so uploads need an instance that has not been disposed.
		/// </summary>
		public void Dispose() {
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the wait handle only when called from Dispose; a second call does nothing
		/// because the field is already null.
		/// </summary>
		private void Dispose(Boolean disposing) {
			if (disposing && m_done != null) {
				m_done.Close();
				m_done = null;
			}
		}

		#endregion

		/// <summary>
		/// Carries the upload request and the caller's handler through AsyncState to
		/// GotResponseFromUploadMedia.
		/// </summary>
		private class UploadResponseState {
			public HttpWebRequest Request { get; set; }
			public EventHandler<UploadEventArgs> Handler { get; set; }
		}

		/// <summary>
		/// State for LoginTokenResponse: the request to end and the handler to raise.
		/// </summary>
		private class LoginTokenRequestState {
			public HttpWebRequest Request { get; set; }
			public EventHandler<LogOnRequestEventArgs> Handler { get; set; }
			public String NextStep { get; set; }
		}

		/// <summary>
		/// State for GetAccessTokenResponse, passed as AsyncState on both the synchronous and the
		/// asynchronous completion path.
		/// </summary>
		private class GetAccessTokenData {
			public EventHandler<AccessTokenEventArgs> Handler { get; set; }
			public HttpWebRequest Request { get; set; }
		}

		/// <summary>
		/// State for Ping and Pong: the request whose response is handed to the handler.
		/// </summary>
		private class PingResponse {
			public HttpWebRequest Request { get; set; }
			public EventHandler<HttpWebResponseEventArgs> Handler { get; set; }
		}

		/// <summary>
		/// Everything GotRequestStreamForUploadMedia needs to write the multipart body, including
		/// the request whose stream it opens. The file stream is read from its current position.
		/// </summary>
		private class UploadData {
			public String Type { get; set; }
			public Stream UploadFile { get; set; }
			public String Title { get; set; }
			public String Description { get; set; }
			public String FileName { get; set; }
			public Boolean Scramble { get; set; }
			public Int32 Degrees { get; set; }
			public Int32 Size { get; set; }
			public HttpWebRequest WebRequest { get; set; }
		}
	}
}
