// Stand-in for UnityEngine.Networking's DownloadHandler and DownloadHandlerBuffer: hold the body of a finished request.
using System;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		byte[] received;
		string charset;

		internal DownloadHandler()
		{
		}

		public string text
		{
			get
			{
				return received == null ? "" : WebResponse.Decode(received, charset);
			}
		}

		internal void Receive(byte[] body, string charset)
		{
			received = body ?? new byte[0];
			this.charset = charset;
		}

		public void Dispose()
		{
		}
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
		public DownloadHandlerBuffer()
		{
		}
	}
}
