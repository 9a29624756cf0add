// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP over .NET's HttpClient, completing in the frame in which it is sent.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		WebResponse response;
		AsyncOperation operation;

		public UnityWebRequest(string url, string method) : this(url, method, null, null)
		{
		}

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public string url { get; set; }
		public string method { get; set; }
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }

		public bool isDone
		{
			get { return response != null; }
		}

		public long responseCode
		{
			get { return response == null ? -1 : response.code; }
		}

		public bool isNetworkError
		{
			get { return response != null && response.networkError != null; }
		}

		public bool isError
		{
			get { return isNetworkError; }
		}

		public string error
		{
			get
			{
				if (response == null)
				{
					return null;
				}
				if (response.networkError != null)
				{
					return response.networkError;
				}
				return response.code >= 400 ? "HTTP/1.1 " + response.code + " " + response.reason : null;
			}
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
		}

		public void SetRequestHeader(string name, string value)
		{
			requestHeaders[name] = value;
		}

		/// <summary>
		/// The whole request runs inside this call and blocks the caller, whereas Unity's Send
		/// returns at once and the request finishes over later frames; later calls return the same
		/// operation without sending again.
		/// </summary>
		public AsyncOperation Send()
		{
			if (operation == null)
			{
				byte[] body = uploadHandler == null ? null : uploadHandler.data;
				string header;
				string contentType = requestHeaders.TryGetValue("Content-Type", out header) ? header : (uploadHandler == null ? null : uploadHandler.contentType);
				response = WebTransport.Send(url, method, body, contentType, requestHeaders, timeout);
				if (downloadHandler != null)
				{
					downloadHandler.Receive(response.body, response.charset);
				}
				operation = new AsyncOperation();
			}
			return operation;
		}

		/// <summary>
		/// Unity's Dispose frees the native request and its handlers; here it does nothing.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
