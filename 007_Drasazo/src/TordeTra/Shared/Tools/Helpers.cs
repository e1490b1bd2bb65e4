using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using TordeTra.Shared.Plugins.HubClients;

namespace TordeTra.Shared.Tools;

public static class Helpers
{
	/// <summary>
	/// The hub's address under the server's base address, e.g. http://localhost:5002/globalhub.
	/// </summary>
	public static Uri MakeHubUriTo(HubConstants.HubTypes hubType, string baseUri) =>
		new(baseUri.TrimEnd('/') + "/" + HubConstants.HubTypeToString(hubType));

	/// <summary>
	/// The password form the core keeps and checks: the MD5 of the password salted with the user id.
	/// </summary>
	public static string CreateDrasazoPW(string password, string userId) => CreateMD5(password + userId);

	public static string CreateMD5(string input) =>
		Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

	/// <summary>
	/// False, with a default result, where the text is not JSON of that type.
	/// </summary>
	public static bool TryDeserialize<T>(this string json, out T? result, bool caseInsensitive = false)
	{
		result = default;
		if (string.IsNullOrEmpty(json))
			return false;
		try
		{
			result = JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = caseInsensitive });
			return true;
		}
		catch (JsonException)
		{
			return false;
		}
	}

	/// <summary>
	/// "-name value" pairs (a leading '-' or '--'), e.g. -parentId 12 -rpcUri http://localhost:5002.
	/// </summary>
	public static Dictionary<string, string> ParseStartArguments(string[] args)
	{
		var result = new Dictionary<string, string>();
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (!args[i].StartsWith('-'))
				continue;
			result[args[i].TrimStart('-')] = args[i + 1];
			i++;
		}
		return result;
	}

	public static class Native
	{
		private const int PR_SET_PDEATHSIG = 1;
		private const int SIGTERM = 15;

		[DllImport("libc", SetLastError = true)]
		private static extern int prctl(int option, ulong arg2, ulong arg3, ulong arg4, ulong arg5);

		[DllImport("libc", SetLastError = true)]
		private static extern int kill(int pid, int sig);

		/// <summary>
		/// On Linux this process is sent SIGTERM when the process that started it ends.
		/// </summary>
		public static void SetParentDeathSignal()
		{
			if (OperatingSystem.IsLinux())
				prctl(PR_SET_PDEATHSIG, SIGTERM, 0, 0, 0);
		}

		/// <summary>
		/// Asks the process to end (SIGTERM; on Windows its main window is closed).
		/// </summary>
		public static bool TryToStop(Process process)
		{
			if (OperatingSystem.IsWindows())
				return process.CloseMainWindow();
			return kill(process.Id, SIGTERM) == 0;
		}
	}
}

/// <summary>
/// Ends this process when the parent process (the one that started it) ends.
/// </summary>
public class ParentProcessSlave
{
	public ParentProcessSlave(int parentId)
	{
		Task.Run(async () =>
		{
			try
			{
				using var parent = Process.GetProcessById(parentId);
				await parent.WaitForExitAsync();
			}
			catch (ArgumentException) { }
			Environment.Exit(0);
		});
	}
}
