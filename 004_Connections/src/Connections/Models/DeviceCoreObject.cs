/*
 * Tree node for a device object, identified by a Guid that serves as both GetId and ToString.
 * GetNumber shows an optional number in brackets, and GetIcon maps the icon file name into the
 * assets folder. The copy constructors and CreateCopy pass the whole flag on to the base copy.
 */
using TordeTra.Plugins.ReportsManager.Shared.Data;

namespace Connections.Models;

public class DeviceCoreObject : BaseElement<DeviceCoreObject>
{
	public const byte DATA_TYPE = 2;
	public override byte GetDataType() => DATA_TYPE;

	public Guid Id { get; set; }
	public int? Number { get; set; }
	public override string GetNumber()
	{
		// Number 5 gives "[5]"; a null Number falls back to the base result.
		return Number is null ? base.GetNumber() : $"[{Number}]";
	}
	public override string GetId()
	{
		return Id.ToString();
	}

	public override string GetIcon()
	{
		// An empty Icon yields "" rather than the bare folder path.
		return !string.IsNullOrEmpty(Icon) ? "Assets/objects_icons/" + Icon : "";
	}

	public string Type { get; set; } = "";
	public string Icon { get; set; } = "";

	public DeviceCoreObject() { }
	
	public DeviceCoreObject(DeviceCoreObject co) : base(co, true)
	{
		Id = co.Id;
		Type = co.Type;
		Number = co.Number;
		Icon = co.Icon;
	}

	public DeviceCoreObject(DeviceCoreObject co, bool whole = true) : base(co, whole)
	{
		Id = co.Id;
		Type = co.Type;
		Number = co.Number;
		Icon = co.Icon;
	}

	public override DeviceCoreObject CreateCopy(bool whole = true)
	{
		return new DeviceCoreObject(this, whole);
	}
		
	public override string ToString()
	{
		return Id.ToString();
	}
}
