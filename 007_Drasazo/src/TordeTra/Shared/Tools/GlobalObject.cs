/*
 * Provides a lock shared between processes through an empty file named by a GUID in the platform's
 * global-locks folder. LockFile opens the file and locks its whole byte range, holding the stream
 * until UnlockFile disposes it. IsFileLocked probes by trying to open and lock the file
 * exclusively. It reports true only when that attempt fails with a sharing or lock error.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace TordeTra.Shared.Tools;

[UnsupportedOSPlatform("browser")]
public class GlobalObject
{
	private FileStream? _lockFile;
	private readonly Guid _lockFileGuid;

	public GlobalObject(Guid lockFileGuid, bool create = true)
	{
		_lockFileGuid = lockFileGuid;
		
		if (create && !File.Exists(GetLockFilePath()))
		{
			if (!Directory.Exists(GetLockFilesDirectory()))
				Directory.CreateDirectory(GetLockFilesDirectory());
			
			using FileStream fs = File.Create(GetLockFilePath());
			fs.Flush();
		}
	}

	public void LockFile()
	{
		// The probe also fails while this same instance holds the lock, so a repeated call returns
		// without reopening the file.
		if (IsFileLocked())
			return;
		
		string filePath = GetLockFilePath();

		_lockFile = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
		// Locking up to Int64.MaxValue - 1 covers the file at any length, including the empty file
		// the constructor creates.
		_lockFile.Lock(0, Int64.MaxValue - 1);
	}

	public void UnlockFile()
	{
		_lockFile?.Dispose();
	}

	public bool IsFileLocked(bool tryDelete = false)
	{
		try
		{
			using FileStream stream = File.Open(GetLockFilePath(), FileMode.Open, FileAccess.ReadWrite, FileShare.None);
			stream.Lock(0, Int64.MaxValue - 1);
		}
		catch (IOException exception)
		{
			// Other IOExceptions, such as a missing file, fall through and report unlocked.
			if (IsExceptionAboutLock(exception))
				return true;
		}

		return false;
	}

	private string GetLockFilesDirectory() => PlatformDrasazoEnvironment.Instance.GlobalLocksPath;
	private string GetLockFilePath() => Path.Combine(GetLockFilesDirectory(), _lockFileGuid.ToString());

	private static bool IsExceptionAboutLock(IOException exception)
	{
		// The process cannot access the file because another process has locked a portion of the file.
		int errorCode = Marshal.GetHRForException(exception) & ((1 << 16) - 1);
		
		// The low 16 bits of the HRESULT carry the OS code: on Windows 32 and 33 are the sharing
		// and lock violations, and elsewhere 11 is the errno for a lock that would block.
		if (Environment.OSVersion.Platform == PlatformID.Win32NT)
		{
			return errorCode == 32 || errorCode == 33;
		}

		return errorCode == 11;
	}
}
