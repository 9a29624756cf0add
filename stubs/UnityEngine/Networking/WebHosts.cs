// Stand-in for the network's name resolution: maps the game's placeholder hosts (*.example) onto the backend stand-in and refuses every non-local address.
using System;

namespace UnityEngine.Networking
{
	public static class WebHosts
	{
		internal static bool Resolve(string url, out Uri target, out string placeholderHost, out string error)
		{
			target = null;
			placeholderHost = null;
			error = null;
			Uri uri;
			if (string.IsNullOrWhiteSpace(url))
			{
				error = "empty url";
				return false;
			}
			if (!Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
			{
				error = "invalid url: " + url;
				return false;
			}
			if (uri.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase))
			{
				string backend = Engine.Settings.BackendUrl;
				Uri b;
				if (string.IsNullOrEmpty(backend))
				{
					error = "no backend for " + uri.Host + " (Engine.Settings.BackendUrl is empty)";
					return false;
				}
				if (!Uri.TryCreate(backend, UriKind.Absolute, out b))
				{
					error = "invalid backend url: " + backend;
					return false;
				}
				placeholderHost = uri.Host;
				uri = new UriBuilder(uri) { Scheme = b.Scheme, Host = b.Host, Port = b.Port }.Uri;
			}
			if (!uri.IsLoopback)
			{
				error = "refused: " + uri.Host + " is not a local address (only *.example and 127.0.0.1/localhost are reachable)";
				return false;
			}
			target = uri;
			return true;
		}
	}
}
