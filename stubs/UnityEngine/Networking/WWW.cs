// Stand-in for Unity's WWW: real HTTP over .NET's HttpClient, completing in the frame in which it is sent.
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		readonly WebResponse response;
		readonly string address;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			address = url;
			string contentType = "application/x-www-form-urlencoded";
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
					{
						contentType = h.Value;
					}
				}
			}
			response = WebTransport.Send(url, postData == null ? "GET" : "POST", postData, contentType, headers, WebTransport.DefaultTimeoutSeconds);
		}

		/// <summary>
		/// The constructor has already blocked until the response arrived, so this is always true,
		/// unlike Unity's WWW, which downloads in the background.
		/// </summary>
		public bool isDone
		{
			get { return true; }
		}

		public string error
		{
			get
			{
				if (response.networkError != null)
				{
					return response.networkError;
				}
				return response.code >= 400 ? response.code + " " + response.reason : null;
			}
		}

		public string text
		{
			get { return response.Text(); }
		}

		public Texture2D texture
		{
			get
			{
				// Only the width and height are read, from a PNG or JPEG header; no pixels are
				// decoded, unlike Unity, which loads the image data. Any other body gives 8 by 8.
				int width = 8, height = 8;
				ImageSize(response.body, ref width, ref height);
				Texture2D tex = new Texture2D(width, height);
				tex.name = LastSegment(address);
				return tex;
			}
		}

		public void Dispose()
		{
		}

		static string LastSegment(string url)
		{
			Uri uri;
			if (!Uri.TryCreate(url ?? "", UriKind.Absolute, out uri))
			{
				return url ?? "";
			}
			string path = Uri.UnescapeDataString(uri.AbsolutePath.TrimEnd('/'));
			string last = path.Substring(path.LastIndexOf('/') + 1);
			return last.Length > 0 ? last : uri.Host;
		}

		static void ImageSize(byte[] b, ref int width, ref int height)
		{
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				return;
			}
			if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8)
			{
				return;
			}
			int i = 2;
			while (i + 9 < b.Length && b[i] == 0xFF)
			{
				int marker = b[i + 1];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					height = (b[i + 5] << 8) | b[i + 6];
					width = (b[i + 7] << 8) | b[i + 8];
					return;
				}
				i += 2 + ((b[i + 2] << 8) | b[i + 3]);
			}
		}
	}
}
