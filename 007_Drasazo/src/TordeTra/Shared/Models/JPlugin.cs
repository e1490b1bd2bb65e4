using TordeTra.Shared.Plugins;
using System.Text.Json.Serialization;

namespace TordeTra.Shared.Models
{
	/// <summary>
	/// Класс, который содержит общие (Drasazo UI Web Interface)
	/// элементы плагина типа <see cref="IPluginInfo"/>
	/// </summary>
	public class JPlugin
	{
		[JsonPropertyName("name")]
		public string Name { get; set; } = "";
		[JsonPropertyName("PDB")]
		public Plugin.PDBFlags PDB { get; set; }

		/// <summary>
		/// These are derived from PDB and left out of JSON, so only the raw flags round-trip. With
		/// PDB = 3, BackendPDB and SharedPDB are true and UIPDB is false.
		/// </summary>
		[JsonIgnore]
		public bool BackendPDB => (PDB & Plugin.PDBFlags.BackEnd) == Plugin.PDBFlags.BackEnd;
		[JsonIgnore]
		public bool SharedPDB => (PDB & Plugin.PDBFlags.Shared) == Plugin.PDBFlags.Shared;
		[JsonIgnore]
		public bool UIPDB => (PDB & Plugin.PDBFlags.UI) == Plugin.PDBFlags.UI;
	} // class JPlugin
} // namespace TordeTra.Shared.Models
