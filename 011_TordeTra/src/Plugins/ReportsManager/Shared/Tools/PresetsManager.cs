/*
 * Stores and loads report presets as child objects of type "reports_choice_preset" under the first
 * "reports_web" object found through the core, converting between preset objects and JSON text
 * with converters registered per preset type. SetCore must run before any read or write, and a
 * converter must be registered for a preset type before that type is loaded or saved. Callers
 * reach the manager through a shared instance that is created on first use.
 */
using Drasazo;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using System.ComponentModel.DataAnnotations;
using System.Text;

namespace TordeTra.Plugins.ReportsManager.Shared.Tools;

public class PresetsManager
{
	/// <summary>
	/// Keyed by the concrete preset type. Each converter receives the stored JSON and a preset that
	/// already carries Id, Name and DataType, and returns the filled preset.
	/// </summary>
	private Dictionary<Type, Func<string, BasePreset, BasePreset>> _convertersToPreset = new();
	private Dictionary<Type, Func<BasePreset, string>> _convertersToJson = new();

	private CoreMarshal _core;
	private CoreObjectMarshal _reportsObject;

	private static PresetsManager _instance;
	public static PresetsManager Instance
	{
		get
		{
			_instance ??= new PresetsManager();
			return _instance;
		}
	}

	/// <summary>
	/// A null core clears the stored core and returns early, so any reports object found by an
	/// earlier call stays set.
	/// </summary>
	public void SetCore(CoreMarshal core)
	{
		_core = core;

		if (core == null)
			return;

		using var args = core.GetObjectsByType("reports_web");
		if(args.Any())
		_reportsObject = args.First();
	}

	public void AddConverterToPreset<T>(Func<string, BasePreset, BasePreset> converter)
	{
		_convertersToPreset[typeof(T)] = converter;
	}

	public void AddConverterToJson<T>(Func<BasePreset, string> converter)
	{
		_convertersToJson[typeof(T)] = converter;
	}

	/// <summary>
	/// Reads every child preset, keeps those whose stored "type" equals the argument, and returns
	/// them sorted by name. A converter for T must be registered or the dictionary lookup throws,
	/// and a preset is dropped when its converter returns something that is not a T.
	/// </summary>
	public List<T> GetPresets<T>(int type) where T : BasePreset, new()
	{
		List<T> ret = new();

		if (_reportsObject == null)
			return ret;

		using var args = _reportsObject.GetSlaveObjects("reports_choice_preset");
		foreach (var preset in args)
		{
			using var @params = preset.Params();
			var id = preset.GetId();
			var dataType = @params.GetInt32("type");
			var name = preset.GetName().GetAndFree();
			var json = @params.GetString("preset").GetAndFree();

			if (dataType == type)
			{
				T preset_class = new T
				{
					Id = id,
					Name = name,
					DataType = (byte)dataType,
				};

				if(_convertersToPreset[typeof(T)]((string)json, preset_class) is T converted)
					ret.Add(converted);
			}

			preset.Dispose();
		}

		return ret
			.OrderBy(x => x.Name)
			.ToList();
	}

	public Guid AddPreset<T>(T preset) where T : BasePreset
	{
		// Nothing is written and Guid.Empty is returned when either the core or the reports object
		// is missing.
		if (_core == null || _reportsObject == null)
			return Guid.Empty;

		using var @params = _core.CreateParams();
		@params.SetInt32("type", preset.DataType);

		@params.SetString("preset", _convertersToJson[typeof(T)]((BasePreset)preset));

		using var id = _reportsObject.CreateSlaveObjectWParams(
			"reports_choice_preset",
			preset.Name,
			@params);

		return id.GetId();
	}

	public void UpdatePreset<T>(T preset) where T : BasePreset
	{
		if (_core == null)
			return;

		using var obj = _core.GetObject("reports_choice_preset", preset.Id);
		obj.SetName(preset.Name);
		using var @params = obj.Params();
		@params.SetInt32("type", preset.DataType);

		@params.SetString("preset", _convertersToJson[typeof(T)]((BasePreset)preset));
		obj.Update();
	}

	public void DeletePreset(Guid id)
	{
		if (_core == null)
			return;

		try
		{
			_core.DeleteObject("reports_choice_preset", id);
		}
		catch(Exception ex)
		{
			Console.WriteLine($"preset id: {id}\nexc: {ex}");
		}
	}
}
