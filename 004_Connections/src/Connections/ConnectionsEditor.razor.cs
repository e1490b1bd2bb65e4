/*
 * Builds the plugin's parameter editor: a device object tree and a multi-select list of item
 * types. OnInitializedAsync loads the localization, the top level of the tree (request 0 with an
 * empty TreeViewPath), the presets (2) and the item types (1). In history mode it also loads the
 * saved ParamsModel (2) and restores the flag and the selected types from it. Deeper tree levels
 * are fetched on demand through RequestCOChildsFunc, which is cascaded to the tree. GetJParams
 * turns the current check states and selections back into ParamsModel JSON, and ValidateParams
 * gathers the messages reported by both child components.
 */
using System.Text.Json;
using Drasazo;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;
using TordeTra.Plugins.ReportsManager.Shared.Plugins;
using TordeTra.Shared.Blazor.Services;
using Connections.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using TordeTra.Shared.Tools;

namespace Connections;

public class ConnectionsEditor : BaseFEPlugin
{
	#region Locales

	[Inject] private ICacheLocalesService CacheTR { get; set; } = default!;
	/// <summary>
	/// Starts as a plain LocalesService so TR lookups in BuildRenderTree work if a render happens
	/// while OnInitializedAsync is still awaiting the cached localization.
	/// </summary>
	private ILocalesService TR = new LocalesService();

	#endregion

	#region Fields

	/// <summary>
	/// Only set from saved params in history mode and written back in GetJParams; nothing in the
	/// rendered UI changes it.
	/// </summary>
	private bool _devsAsObjs;
	
	/// <summary>
	/// Top-level nodes handed to the tree as Data; when the initial load succeeds the field is
	/// replaced by a new set rather than filled in place.
	/// </summary>
	private HashSet<DeviceCoreObject> _coreObjects = new ();
	private List<ItemType> _itemTypes = new ();
	/// <summary>
	/// When restored from saved params, the entries are the same instances as in _itemTypes, found
	/// by Id; SelectedItemsChanged replaces the whole list.
	/// </summary>
	private List<ItemType> _selectedItemTypes = new ();
	private List<FastTreePreset> _objectsPresets = new ();

	#endregion

	#region Properties

	public override Guid PluginGUID => ConnectionsPluginInfo.PLUGIN_GUID;

	#endregion

	#region ComponentsReferences

	private FastTreeView<DeviceCoreObject>? ObjectsTreeView { get; set; }
	private ComboBox? TypesComboBox { get; set; }

	#endregion

	protected override async Task OnInitializedAsync()
	{
		TR = await CacheTR.GetLocalizationForFileAsync("web/reports/plugins/Connections.dll.tr");
		
		OnUpdate += d =>
		{
		};
		
		// A preset payload with a known Id and an empty Name deletes that preset, a known Id with
		// a name renames it, and an unknown Id is appended and made the tree's selected preset.
		OnPresetUpdate += d =>
		{
			if (Helpers.TryDeserialize<FastTreePreset>(d, out var preset) && preset is not null)
			{
				var presets = _objectsPresets;
				var existedPreset = presets.Find(x => x.Id == preset.Id);
				if (existedPreset is not null)
				{
					if (preset.Name == "")
					{
						presets.Remove(existedPreset);
						return;
					}
					
					existedPreset.Name = preset.Name;
				}
				else
				{
					presets.Add(preset);
					if (ObjectsTreeView is not null)
						ObjectsTreeView.SelectedPreset = preset;
				}
			}
		};

		// Request 0 serves both this root load and child loads, and the serialized path argument
		// tells them apart. If the tree was already captured during an earlier await, it is told
		// to reload because _coreObjects now points to a new set.
		if (Helpers.TryDeserialize<HashSet<DeviceCoreObject>>(await GetDataWithArgs(
			    0,
			    JsonSerializer.Serialize(new TreeViewPath())), out var coreObjects, true) 
		    && coreObjects is not null)
		{
			_coreObjects = coreObjects;
			if (ObjectsTreeView is not null)
				await ObjectsTreeView.UpdateDataAsync();
		}
		
		// On a failed or null deserialization each of these fields keeps its empty list.
		if (Helpers.TryDeserialize<List<FastTreePreset>>(
			    await GetPresets(2), out var objsPresets, true) && objsPresets is not null)
			_objectsPresets = objsPresets;
		
		if (Helpers.TryDeserialize<List<ItemType>>(await GetData(1), out var itemTypes, true) && itemTypes is not null)
			_itemTypes = itemTypes;
		
		// Saved parameters are applied only when IsHistory is true; outside history mode the
		// editor starts with nothing selected.
		if (IsHistory && 
		    Helpers.TryDeserialize<ParamsModel>(await GetData(2), out var @params, true)
		    && @params is not null)
		{
			_devsAsObjs = @params.DevsAsObjs;
			
			if (_itemTypes is not null)
				foreach (var itemType in @params.ItemTypes)
				{
					var selected = _itemTypes.Find(x => x.Id == itemType.Id);
					if (selected is not null)
						_selectedItemTypes.Add(selected);
				}
		}

		await base.OnInitializedAsync();
	}

	/// <summary>
	/// Receives a serialized path from the tree and returns that node's children; a failed
	/// deserialization yields an empty set instead of null.
	/// </summary>
	private async Task<HashSet<DeviceCoreObject>> RequestCOChildsFunc(string x)
	{
		Helpers.TryDeserialize<HashSet<DeviceCoreObject>>(await GetDataWithArgs(0, x), out var response, true);
		return response ?? [];
	}

	public override string GetJParams()
	{
		// Records only the check states that differ from what a node would inherit. A root is
		// stored when checked, with its LastCheckedMode. A child is stored when a select mode was
		// applied and its check differs from its parent's, or when no mode was applied and it is
		// checked. For example, a checked root with one unchecked child (mode set) produces two
		// entries: the root, and the child with Checked false.
		List<ExtendedCheck> getSelectedObjects(HashSet<DeviceCoreObject> objs)
		{
			var selected = new List<ExtendedCheck>();
			
			foreach (var obj in objs)
			{
				if (obj.Parent is not null)
				{
					if ((obj.LastCheckedMode is not (CheckSelectMode.None) && 
					     obj.Checked != obj.Parent.Checked) 
						|| (obj.LastCheckedMode is CheckSelectMode.None && obj.Checked))
						selected.Add(new ExtendedCheck(obj.Id, obj.Checked, obj.CheckSelectMode));

				} 
				else if (obj.Checked)
					selected.Add(new ExtendedCheck(obj.Id, obj.Checked, obj.LastCheckedMode));
				
				// The walk goes into every node's children, whether or not the node itself was
				// recorded, so deviations deeper down are still found.
				var childs = getSelectedObjects(obj.Children);
				selected.AddRange(childs);
			}

			return selected;
		}

		var Objects = new SelectedList<ExtendedCheck>();

		// When _coreObjects is null, Objects is serialized with its default values.
		if (_coreObjects != null)
		{
			var selectedObjs = getSelectedObjects(_coreObjects);
			
			Objects.Values = selectedObjs;
			Objects.Include = true;
		}
		
		return JsonSerializer.Serialize(new ParamsModel()
		{
			Objects = Objects, ItemTypes = _selectedItemTypes, DevsAsObjs = _devsAsObjs
		});
	}

	/// <summary>
	/// An empty array means the parameters are valid; before the first render both component
	/// references are null and contribute no errors.
	/// </summary>
	public override string[] ValidateParams()
	{
		List<string> errors = [];

		var error = ObjectsTreeView?.Validate();
		if (!string.IsNullOrEmpty(error))
			errors.Add(error);

		var error2 = TypesComboBox?.Validate();
		if (!string.IsNullOrEmpty(error2))
			errors.Add(error2);

		return errors.ToArray();
	}
	
	
	/// <summary>
	/// Lays out a MudStack holding the tree (wrapped in a CascadingValue named "RequestChildsFunc")
	/// followed by the item type combo box. The sequence numbers are fixed literals, which Blazor's
	/// diffing relies on to match frames between renders.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<MudStack>(0);
		__builder.AddComponentParameter(1, "Spacing", 0);
		__builder.AddComponentParameter(2, "Class", "mud-height-full overflow-x-hidden overflow-y-scroll");
		__builder.AddAttribute(3, "ChildContent", (RenderFragment)((__builder3) =>
		{
			__builder3.OpenComponent<CascadingValue<Func<string, Task<HashSet<DeviceCoreObject>>>>>(4);
			__builder3.AddComponentParameter(5, "Value", (object)new Func<string, Task<HashSet<DeviceCoreObject>>>(this.RequestCOChildsFunc));
			__builder3.AddComponentParameter(6, "Name", (object)"RequestChildsFunc");
			__builder3.AddComponentParameter(7, "ChildContent", (RenderFragment)((__builder4) =>
			{
				__builder4.OpenComponent<FastTreeView<DeviceCoreObject>>(8);
				__builder4.AddComponentParameter(9, "Data", (object)this._coreObjects);
				// Tree changes and preset edits go back through the base SendData and SetPreset
				// with a byte channel.
				__builder4.AddComponentParameter(10, "SendDataAction", (object)new Action<string, byte>(this.SendData));
				__builder4.AddComponentParameter(11, "SetPresetAction", (object)new Action<string, byte>(this.SetPreset));
				__builder4.AddComponentParameter(12, "Presets", (object)this._objectsPresets);
				__builder4.AddComponentParameter(13, "ShowPartlyCheck", (object)this.IsHistory);
				__builder4.AddComponentParameter(14, "ChangeSelectMode", (object)true);
				__builder4.AddComponentParameter(15, "SelectableItems", (object)true);
				// Captured after render; until then ObjectsTreeView is null, which is why other
				// methods check it first.
				__builder4.AddComponentReferenceCapture(16, (__value) =>
				{
					ObjectsTreeView = (FastTreeView<DeviceCoreObject>)__value;
				});
				__builder4.CloseComponent();
			}));
			__builder3.CloseComponent();
			__builder3.AddMarkupContent(17, "\n\t");
			__builder3.OpenComponent<ComboBox>(18);
			// In history mode the type selection is read-only and shows only what was restored.
			__builder3.AddComponentParameter(19, "Disabled", (object)this.IsHistory);
			__builder3.AddComponentParameter(20, "Items", (object)this._itemTypes);
			__builder3.AddComponentParameter(21, "Title", (object)this.TR["Item types"]);
			__builder3.AddComponentParameter(22, "SelectedItems", (object)this._selectedItemTypes);
			__builder3.AddComponentParameter(23, "SelectedItemsChanged", (object)EventCallback.Factory.Create<List<ItemType>>(this, EventCallback.Factory.CreateInferred<List<ItemType>>(this, __value => _selectedItemTypes = __value, this._selectedItemTypes)));
			__builder3.AddComponentReferenceCapture(24, (__value) =>
			{
				TypesComboBox = (ComboBox)__value;
			});
			__builder3.CloseComponent();
		}));
		__builder.CloseComponent();
	}

	/// <summary>
	/// Applies the same add, rename or delete-on-empty-name rules as the OnPresetUpdate handler to
	/// _objectsPresets.
	/// </summary>
	private void AddFastTreePreset(string d)
	{
		if (Helpers.TryDeserialize<FastTreePreset>(d, out var preset) && preset is not null)
		{
			var presets = _objectsPresets;
			var existedPreset = presets.Find(x => x.Id == preset.Id);
			if (existedPreset is not null)
			{
				if (preset.Name == "")
				{
					presets.Remove(existedPreset);
					return;
				}
				
				existedPreset.Name = preset.Name;
			}
			else
			{
				presets.Add(preset);
				if (ObjectsTreeView is not null)
					ObjectsTreeView.SelectedPreset = preset;
			}
		}
	}
}
