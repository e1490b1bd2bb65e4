/*
 * Options read by ProcessWatcher.StartProcess. The parameterless constructor sets MaxAttempts to 5
 * and WorkingDirectory to an empty string, leaving every flag off and every optional value null.
 * default(ProcessWatcherStartInfo) skips it, giving MaxAttempts 0 (no launch attempts) and a null
 * WorkingDirectory. Being a struct, each caller's copy is independent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TordeTra.Shared.Tools;

public struct ProcessWatcherStartInfo
{
	public ProcessWatcherStartInfo()
	{
		WaitForLockFile = null;
		OnlyFindProcess = false;
		RestartOnCrash = false;
		UseParentSlave = false;
		UseAppHost = false;
		WorkingDirectory = "";
		MaxAttempts = 5;
		PluginApp = false;
		StartArgs = null;
		EnvVars = null;
	}

	bool onlyFindProcess = false;
	public bool OnlyFindProcess
	{
		readonly get => onlyFindProcess;
		set => onlyFindProcess = value;
	}

	bool restartOnCrash = false;
	public bool RestartOnCrash
	{
		readonly get => restartOnCrash;
		set => restartOnCrash = value;
	}

	bool useParentSlave = false;
	public bool UseParentSlave
	{
		readonly get => useParentSlave;
		set => useParentSlave = value;
	}

	bool useAppHost = false;
	public bool UseAppHost
	{
		readonly get => useAppHost;
		set => useAppHost = value;
	}

	string workingDirectory = "";
	public string WorkingDirectory
	{
		readonly get => workingDirectory;
		set => workingDirectory = value;
	}

	/// <summary>
	/// Upper bound on launch attempts; zero or less means no launch is tried.
	/// </summary>
	int maxAttempts = 5;
	public int MaxAttempts
	{
		readonly get => maxAttempts;
		set => maxAttempts = value;
	}

	bool pluginApp = false;
	public bool PluginApp
	{
		readonly get => pluginApp;
		set => pluginApp = value;
	}

	/// <summary>
	/// When set, StartProcess waits for this lock to report locked before launching.
	/// </summary>
	Guid? waitForLockFile = null;

	public Guid? WaitForLockFile
	{
		readonly get => waitForLockFile;
		set => waitForLockFile = value;
	}
	/// <summary>
	/// Each entry is appended to the command line as " -key value".
	/// </summary>
	Dictionary<string, string>? startArgs = null;

	public Dictionary<string, string>? StartArgs
	{
		readonly get => startArgs;
		set => startArgs = value;
	}

	/// <summary>
	/// Applied only when PluginApp is false.
	/// </summary>
	Dictionary<string, string>? envVars = null;
	public Dictionary<string, string>? EnvVars
	{
		readonly get => envVars;
		set => envVars = value;
	}
}
