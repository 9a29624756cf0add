// Stand-in for Unity's native web transport: one blocking HTTP exchange over .NET's HttpClient, shared by WWW and UnityWebRequest.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	internal sealed class WebResponse
	{
		public long code = -1;
		public string reason = "";
		public byte[] body = new byte[0];
		public string charset;
		public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public string networkError;

		public string Text()
		{
			return Decode(body, charset);
		}

		public static string Decode(byte[] bytes, string charset)
		{
			Encoding enc = Encoding.UTF8;
			if (!string.IsNullOrEmpty(charset))
			{
				try { enc = Encoding.GetEncoding(charset.Trim('"')); } catch (ArgumentException) { }
			}
			return enc.GetString(bytes).TrimStart('\uFEFF');
		}
	}

	internal static class WebTransport
	{
		public const int DefaultTimeoutSeconds = 10;

		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = false, UseCookies = false })
		{
			Timeout = Timeout.InfiniteTimeSpan
		};

		public static WebResponse Send(string url, string method, byte[] body, string contentType, IEnumerable<KeyValuePair<string, string>> headers, int timeoutSeconds)
		{
			WebResponse r = new WebResponse();
			// A timeout of zero or less becomes 10 seconds here, while UnityWebRequest treats a
			// timeout of zero as no timeout.
			if (timeoutSeconds <= 0)
			{
				timeoutSeconds = DefaultTimeoutSeconds;
			}
			method = string.IsNullOrEmpty(method) ? "GET" : method.ToUpperInvariant();
			try
			{
				using (CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds)))
				{
					for (int hop = 0; ; hop++)
					{
						Uri target;
						string placeholder, error;
						if (!WebHosts.Resolve(url, out target, out placeholder, out error))
						{
							r.networkError = error;
							return r;
						}
						using (HttpRequestMessage req = Build(target, placeholder, method, body, contentType, headers))
						using (HttpResponseMessage resp = Task.Run(() => client.SendAsync(req, cts.Token)).GetAwaiter().GetResult())
						{
							int code = (int)resp.StatusCode;
							// Redirects are followed at most 8 times here, while UnityWebRequest's
							// redirectLimit defaults to 32.
							if (code >= 300 && code < 400 && code != 304 && resp.Headers.Location != null && hop < 8)
							{
								url = new Uri(new Uri(url), resp.Headers.Location).AbsoluteUri;
								if (code == 303 || ((code == 301 || code == 302) && method == "POST"))
								{
									method = "GET";
									body = null;
								}
								continue;
							}
							r.code = code;
							r.reason = resp.ReasonPhrase ?? "";
							r.body = Task.Run(() => resp.Content.ReadAsByteArrayAsync(cts.Token)).GetAwaiter().GetResult();
							r.charset = resp.Content.Headers.ContentType == null ? null : resp.Content.Headers.ContentType.CharSet;
							foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers)
							{
								r.headers[h.Key] = string.Join(", ", h.Value);
							}
							foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers)
							{
								r.headers[h.Key] = string.Join(", ", h.Value);
							}
							return r;
						}
					}
				}
			}
			catch (OperationCanceledException)
			{
				r.networkError = "Request timeout";
			}
			catch (Exception e)
			{
				Exception inner = e;
				while (inner.InnerException != null)
				{
					inner = inner.InnerException;
				}
				r.networkError = "Cannot connect to destination host: " + inner.Message;
			}
			r.code = -1;
			r.body = new byte[0];
			return r;
		}

		static HttpRequestMessage Build(Uri target, string placeholder, string method, byte[] body, string contentType, IEnumerable<KeyValuePair<string, string>> headers)
		{
			HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), target);
			if (body != null)
			{
				req.Content = new ByteArrayContent(body);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/octet-stream");
			}
			if (placeholder != null)
			{
				req.Headers.TryAddWithoutValidation("X-Forwarded-Host", placeholder);
			}
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
					{
						req.Content.Headers.Remove(h.Key);
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
			}
			return req;
		}
	}
}
