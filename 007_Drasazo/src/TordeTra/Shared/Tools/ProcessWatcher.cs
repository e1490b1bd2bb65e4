/*
 * Starts an external process, or attaches to one already running, and tracks its life through a
 * status property that raises OnProcessStatusChanged. StartProcess first checks an optional global
 * lock; when it reports locked, a running process is looked up by name and attached instead of
 * launched. Otherwise, unless only finding is requested, it may wait for a second lock, builds the
 * command line and tries to launch up to MaxAttempts times. The exit handler, StopProcess and
 * StartProcess share _process, _lastStartInfo and _restartOnCrash, so a crash can relaunch with
 * the last settings while StopProcess first turns that off.
 */
using TordeTra.Shared.Logging;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using System.Threading;

namespace TordeTra.Shared.Tools;

[UnsupportedOSPlatform("browser")]
public class ProcessWatcher
{
	[SupportedOSPlatform("browser")]
	public enum ProcessStatusEnum { None, Starting, FailedToStart, Started, Exited }
	ProcessStatusEnum _processStatus;
	/// <summary>
	/// The setter fires the event only on a real change, so repeated failures in the start loop
	/// (Starting, FailedToStart, FailedToStart) raise one FailedToStart event.
	/// </summary>
	public ProcessStatusEnum ProcessStatus
	{
		get => _processStatus;
		private set 
		{
			if (value != _processStatus)
			{
				_processStatus = value;
				OnProcessStatusChanged?.Invoke(value);
			}
		}
	}
	public event Action<ProcessStatusEnum>? OnProcessStatusChanged;

	/// <summary>
	/// True after StartProcess attached to an existing process via the lock path, false after it
	/// launched a new one.
	/// </summary>
	public bool ProcessWasFound { get; private set; }

	readonly string _processFilePath;
	string _processFileName => Path.GetFileName(_processFilePath);
	/// <summary>
	/// Strips ".exe" only, so "app.exe" becomes "app" while "app.dll" stays "app.dll".
	/// </summary>
	string _processName => _processFileName.Replace(".exe", "");


	/// <summary>
	/// Null with the single-argument constructor, in which case StartProcess never takes the attach
	/// path.
	/// </summary>
	readonly GlobalObject? _globalLock;

	public ProcessWatcher(string processFilePath)
	{
		_processFilePath = processFilePath;
	}
	[UnsupportedOSPlatform("MacOS")]
	[UnsupportedOSPlatform("OSX")]
	public ProcessWatcher(string processFilePath, Guid lockFileGuid)
	{
		_globalLock = new GlobalObject(lockFileGuid, false);
		_processFilePath = processFilePath;
	}

	/// <summary>
	/// For a ".dll" name it first scans "net_apphost" processes for a loaded module of that exact
	/// name, then falls back to a plain name search without ".dll". For example, "svc.dll" checks
	/// net_apphost modules, then processes named "svc". Otherwise ".exe" is added on non-Windows
	/// platforms. Returns the first match or null.
	/// </summary>
	Process? FindRunningProcess()
	{
		string processName = _processName;
		if (processName.Contains(".dll"))
		{
			var processes = Process.GetProcessesByName("net_apphost");
			foreach (var process in processes)
				foreach (var m in process.Modules)
					if (m is ProcessModule module && module.ModuleName == processName)
						return process;
			processName = processName.Replace(".dll", "");
		}
		else
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
				processName = $"{processName}.exe";
		}
		var processes1 = Process.GetProcessesByName(processName);
		foreach (Process p in processes1)
			return p;
		return null;
	}

	Process? _process;

	[UnsupportedOSPlatform("MacOS")]
	[UnsupportedOSPlatform("OSX")]
	public void StartProcess(ProcessWatcherStartInfo pwStartInfo, bool drasazoWorkingDirectory = true)
	{
		// The struct arrives by value, so overwriting WorkingDirectory with the process file's
		// folder affects only the copy forwarded below.
		if (!drasazoWorkingDirectory)
		{
			pwStartInfo.WorkingDirectory = new FileInfo(_processFilePath).Directory?.FullName;
		}
		StartProcess(pwStartInfo);
	}

	/// <summary>
	/// Kept so Process_Exited can relaunch with the same settings.
	/// </summary>
	ProcessWatcherStartInfo _lastStartInfo;
	bool _restartOnCrash;

	[UnsupportedOSPlatform("MacOS")]
	[UnsupportedOSPlatform("OSX")]
	public void StartProcess(ProcessWatcherStartInfo pwStartInfo)
	{
		_restartOnCrash = pwStartInfo.RestartOnCrash;
		_lastStartInfo = pwStartInfo;

		ProcessStatus = ProcessStatusEnum.Starting;
		if (_globalLock != null && _globalLock.IsFileLocked(false))
		{
			_process = FindRunningProcess();

			if (_process == null)
			{
				ProcessStatus = ProcessStatusEnum.FailedToStart;
				LogError($"Process with name {_processName} not found!");
				// Status is set to FailedToStart before throwing, so listeners see the failure
				// first.
				throw new Exception($"Process with name {_processName} not found!");
			}

			Log($"Found {_processName} process");
			ProcessStatus = ProcessStatusEnum.Started;
			// Exited only fires once EnableRaisingEvents is on.
			_process.EnableRaisingEvents = true;
			_process.Exited += Process_Exited;
			ProcessWasFound = true;
			return;
		}

		// With OnlyFindProcess set and the lock not held, nothing is started and the status stays
		// Starting.
		if (!pwStartInfo.OnlyFindProcess)
		{
			if (_lastStartInfo.WaitForLockFile != null)
			{
				GlobalObject globallyLocked = new GlobalObject(_lastStartInfo.WaitForLockFile.Value, false);
				GrowingTimeout gt = new GrowingTimeout(TimeSpan.FromSeconds(32));
				// Polls with growing sleeps until the second lock reports locked; there is no
				// overall deadline, so this blocks until it does.
				while (true)
				{
					if (globallyLocked.IsFileLocked(true))
						break;
					Thread.Sleep(gt.Next());
				}
			}

			ProcessStartInfo startInfo = new ProcessStartInfo {	FileName = _processFilePath };

			string arguments = "";
			// The app host becomes the executable, and the target file is passed relative to the
			// working directory, or to DllDotnetPath when none is given. The opening quote added
			// here is closed at the second UseAppHost check. For example, a working directory of
			// "C:\a" and a file at "C:\a\b\x.dll" give "b\x.dll -t \"".
			if (pwStartInfo.UseAppHost)
			{
				startInfo.FileName = PlatformDrasazoEnvironment.Instance.AppHostExePath;
				string workingD = PlatformDrasazoEnvironment.Instance.DllDotnetPath;
				if (!string.IsNullOrEmpty(pwStartInfo.WorkingDirectory))
				{
					workingD = pwStartInfo.WorkingDirectory;
				}
				string relPath = Path.GetRelativePath(workingD, _processFilePath);
				arguments += relPath + " -t \"";
			}
			if (pwStartInfo.UseParentSlave)
			{
				arguments += $"-{"parentId"} {Environment.ProcessId}";
			}
			if (pwStartInfo.StartArgs != null)
			{
				// Each pair adds " -key value", e.g. {port: 5000} gives " -port 5000".
				foreach (var arg in pwStartInfo.StartArgs)
				{
					arguments += $" -{arg.Key} {arg.Value}";
				}
			}
			if (pwStartInfo.UseAppHost)
			{
				arguments += "\"";
			}
			if (pwStartInfo.PluginApp)
			{
				startInfo.CreateNoWindow = false;
				startInfo.UseShellExecute = true;
			}
			startInfo.Arguments = arguments;

			// The default is an empty string, not null, so this normally assigns "", which makes
			// the process start in the current directory.
			if (pwStartInfo.WorkingDirectory != null)
			{
				startInfo.WorkingDirectory = pwStartInfo.WorkingDirectory;
			}

			// Environment variables are skipped for plugin apps, which start through the shell.
			if (pwStartInfo.EnvVars != null && !pwStartInfo.PluginApp)
			{
				foreach (var ev in pwStartInfo.EnvVars)
					startInfo.EnvironmentVariables[ev.Key] = ev.Value;
			}

			int tries = 0;
			// Each attempt waits 2 s and counts only if the process is still running then; with
			// MaxAttempts 5 that is at most five launches over about 10 s. If _process is already
			// alive, the loop does not run.
			while ((_process == null || _process.HasExited) && tries < pwStartInfo.MaxAttempts)
			{
				_process = Process.Start(startInfo);
				
				Thread.Sleep(2000);
				if (_process != null && !_process.HasExited)
				{
					ProcessStatus = ProcessStatusEnum.Started;
					Log($"Started {_processName} process");
					_process.EnableRaisingEvents = true;
					_process.Exited += Process_Exited;
					ProcessWasFound = false;
					break;
				}
				else
				{
					ProcessStatus = ProcessStatusEnum.FailedToStart;
					LogError($"Failed to start {_processName}!");
				}
				tries++;
			}
		}
	}

	public void WaitForExit()
	{
		_process?.WaitForExit();
		// Set even when there was no process to wait for.
		ProcessStatus = ProcessStatusEnum.Exited;
	}

	public StreamReader? GetStandartOutput()
	{
		return _process?.StandardOutput;
	}

	public StreamReader? GetStandartError()
	{
		return _process?.StandardError;
	}

	[UnsupportedOSPlatform("MacOS")]
	[UnsupportedOSPlatform("OSX")]
	void Process_Exited(object? sender, EventArgs e)
	{
		ProcessStatus = ProcessStatusEnum.Exited;
		Log($"[{_processName}] has exited!");
		if (_process != null)
		{
			_process.Dispose();
			_process = null;
		}

		if (_restartOnCrash)
		{
			Thread.Sleep(100);
			StartProcess(_lastStartInfo);
		}
	}

	public void StopProcess()
	{
		Log($"Trying to stop {_processName} process");
		// Acts only on a started, live process; clearing _restartOnCrash first stops the exit
		// handler from relaunching it.
		if (ProcessStatus == ProcessStatusEnum.Started && _process != null && !_process.HasExited)
		{
			_restartOnCrash = false;
			if (!Helpers.Native.TryToStop(_process))
			{
				SharedLoggerManager.GetLogger().Warning($"failed to stop '{_processName}'!");
			}
			GrowingTimeout gt = new GrowingTimeout();
			// Waits, with growing sleeps, until the exit handler changes the status or the process
			// is gone.
			while (true)
			{
				if (ProcessStatus != ProcessStatusEnum.Started || _process == null || _process.HasExited)
					break;
				Thread.Sleep(gt.Next());
			}
		}
	}

	public int ProcessId
	{
		get
		{
			if (_process == null)
				return -1;
			return _process.Id;
		}
	}

	/// <summary>
	/// Returns "unknown" when there is no process, no main module, or an empty file version.
	/// </summary>
	public string GetProcessFileVersion()
	{
		if (_process != null)
		{
			if (_process.MainModule != null)
			{
				var str = FileVersionInfo.GetVersionInfo(_process.MainModule.FileName).FileVersion;
				if (string.IsNullOrEmpty(str))
					str = "unknown";
				return str;
			}
		}
		return "unknown";
	}

	/// <summary>
	/// Falls back to the console when no shared logger is available.
	/// </summary>
	void Log(string message)
	{
		var log = SharedLoggerManager.GetLogger();
		if (log != null)
		{
			log.Log(message);
		}
		else
		{
			Console.WriteLine(message);
		}
	}
	void LogError(string message)
	{
		var log = SharedLoggerManager.GetLogger();
		if (log != null)
		{
			log.Error(message);
		}
		else
		{
			Console.WriteLine(message);
		}
	}
}
