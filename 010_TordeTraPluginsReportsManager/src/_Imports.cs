namespace TordeTra.Plugins.ReportsManager;
