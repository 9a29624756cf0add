// Stand-in for UnityEngine.Networking's UploadHandler and UploadHandlerRaw: the body and content type a request sends.
using System;

namespace UnityEngine.Networking
{
	public class UploadHandler : IDisposable
	{
		internal UploadHandler(byte[] data)
		{
			this.data = data ?? new byte[0];
		}

		public byte[] data { get; private set; }

		public string contentType { get; set; }

		public void Dispose()
		{
		}
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) : base(data)
		{
		}
	}
}
