using System;

namespace TordeTra.Shared.Tools;

public class FixedUri
{
	public string Protocol { get; set; } = "http";
	public string Hostname { get; set; } = "localhost";
	public string Port { get; set; } = "80";
	public string Path { get; set; } = string.Empty;

	public FixedUri(string uri)
	{
		if (uri == null) return;
		bool isPortExist = true;
		// Looking past the first '/' skips the scheme's colon, so only a port colon, or one inside
		// an IPv6 host, takes this branch.
		if (uri[(uri.IndexOf('/')+1)..].Contains(':'))
		{
			int separatorPosition = uri.IndexOf('/');
			int portSeparatorPosition = uri.LastIndexOf(':');
			Protocol = uri[..(separatorPosition - 1)];
			Hostname = uri[(separatorPosition + 2)..portSeparatorPosition];
			int pathPosition = uri.IndexOf('/', separatorPosition + 2);
			Port = uri[(portSeparatorPosition + 1)..].Trim('/');
			// The flag is cleared because a port was given, which stops the https default of 443
			// below from overwriting it.
			isPortExist = false;
			if (pathPosition != -1)
			{
				Path = uri[pathPosition..].Trim('/');
				Port = uri[(portSeparatorPosition+1)..pathPosition];
			}
		}
		else
		{
			int separatorPosition = uri[..(uri.IndexOf('/') - 1)].Length;
			Hostname = uri[(separatorPosition + 3)..];
			if (Hostname.Contains('/'))
			{
				int pathPosition = Hostname.IndexOf('/');
				string hostname = Hostname[..pathPosition];
				Path = Hostname[pathPosition..].Trim('/');
				Hostname = hostname;
			}
		}
		if ((isPortExist) && (Protocol.ToLower() == "https")) Port = "443";
		if (!CheckHostname()) FixHostname();
	}

	public void FixHostname()
	{
		if ((Hostname == "*") || (Hostname == "[::]")) Hostname = "localhost";
	}
	/// <summary>
	/// Rejects unrecognised names and every IPv6 host; the constructor then calls FixHostname,
	/// which replaces only "*" and "[::]" with localhost.
	/// </summary>
	public bool CheckHostname()
	{
		if ((Uri.CheckHostName(Hostname) != UriHostNameType.Unknown) &&
			(Uri.CheckHostName(Hostname) != UriHostNameType.IPv6)) return true;
		return false;
	}

	public string GetStringUri() => $"{Protocol}://{Hostname}:{Port}" + (string.IsNullOrEmpty(Path) ? "" : $"/{Path}");
	public Uri GetUri() => new Uri(GetStringUri());
}
