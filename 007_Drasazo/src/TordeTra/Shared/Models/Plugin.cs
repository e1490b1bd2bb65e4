/*
 * Plugin description that can be serialized with MessagePack through integer keys 0 to 6. It is
 * built either empty or from an IPluginInfo.
 */
using TordeTra.Shared.Plugins;
using static TordeTra.Shared.Tools.ProcessWatcher;
using MessagePack;
using System;

namespace TordeTra.Shared.Models
{
	[MessagePackObject]
	public class Plugin
	{
		[Key(0)]
		public string Name { get; set; } = "";
		[Key(1)]
		public string PermissionName { get; set; }
		[Key(2)]
		public Guid Guid { get; set; } = Guid.Empty;
		[Key(3)]
		public PluginType Type { get; set; } = PluginType.System;
		[Key(4)]
		public ProcessStatusEnum State { get; set; }
		[Key(5)]
		public bool HasDiServices { get; set; }
		[Key(6)]
		public PDBFlags PDB { get; set; }

		/// <summary>
		/// Bits can be combined; BackEnd | UI is 5, and None (0) means no parts.
		/// </summary>
		[Flags]
		public enum PDBFlags : byte
		{
			None,
			BackEnd = 1,
			Shared = 2,
			UI = 4
		}

		/// <summary>
		/// Конструктор для создания модели <see cref="Plugin"/> из JSON-файла плагина
		/// </summary>
		/// <param name="pluginInfo"></param>
		public Plugin(TordeTra.Shared.Plugins.IPluginInfo pluginInfo)
		{
			this.Name = pluginInfo.GetName();
			this.Guid = pluginInfo.GetGuid();
			this.Type = pluginInfo.GetPluginType();
			this.PermissionName = pluginInfo.GetPermissionName();
		}

		public Plugin()
		{
		}
	} // class Plugin
} // namespace TordeTra.Shared.Models
