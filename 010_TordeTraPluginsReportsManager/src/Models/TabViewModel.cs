/*
 * Holds the state of one report tab: its name, URL, the selected plugin and report, and the editor
 * or history mode. Property setters raise change events so views can react, and only when the new
 * value differs from the stored one, so assigning the same value raises nothing.
 */
using TordeTra.Plugins.ReportsManager.Data;
using TordeTra.Plugins.ReportsManager.Pages;

namespace TordeTra.Plugins.ReportsManager.Models
{
	public class TabViewModel
	{
		/// <summary>
		/// These public fields raise no events when they change.
		/// </summary>
		public bool GenerateOnOpen = false;
		public ReportPlugin? SelectedPlugin = null;
		public ReportRequest? SelectedReport = null;

		private string? _reportURL = null;
		private bool _isEditor = false;
		private bool _isHistory = false;
		private ReportEditor? _reportEditor = null;

		public Guid Id { get; set; } = Guid.NewGuid();
		/// <summary>
		/// Setting Name directly does not raise OnTabNameChanged; only the ReportEditor setter
		/// does.
		/// </summary>
		public string Name { get; set; } = "New Tab";

		public string? ReportURL
		{
			get => _reportURL;
			set
			{
				if (_reportURL != value)
				{
					_reportURL = value;
					OnReportURLChanged?.Invoke(this);
				}
			}
		}

		public bool IsEditor
		{
			get => _isEditor;
			set
			{
				if (_isEditor != value)
				{
					_isEditor = value;
					OnEditorChanged?.Invoke(this);
				}
			}
		}

		public bool IsReportEditor
		{
			// This is true only when an editor is attached and that editor reports IsHistory.
			get => ReportEditor != null && ReportEditor.IsHistory;
		}

		public bool IsHistory
		{
			get => _isHistory;
			set
			{
				if (_isHistory != value)
				{
					_isHistory = value;
					OnHistoryChanged?.Invoke();
				}
			}
		}

		/// <summary>
		/// Assigning an editor that has a plugin renames the tab after the plugin. The setter then
		/// raises OnEditorChanged, which IsEditor also raises, and OnTabNameChanged.
		/// </summary>
		public ReportEditor? ReportEditor
		{
			get => _reportEditor;
			set
			{
				if (_reportEditor != value)
				{
					_reportEditor = value;

					if(_reportEditor != null && _reportEditor.Plugin != null)
					{
						Name = _reportEditor.Plugin.Name;
					}

					OnEditorChanged?.Invoke(this);
					OnTabNameChanged?.Invoke();
				}
			}

		}

		public TabViewModel(string name)
		{
			Name = name;
		}

		public event Action<TabViewModel>? OnEditorChanged;
		public event Action? OnTabNameChanged;
		public event Action<TabViewModel>? OnReportURLChanged;
		public event Action? OnHistoryChanged;
	}
}
