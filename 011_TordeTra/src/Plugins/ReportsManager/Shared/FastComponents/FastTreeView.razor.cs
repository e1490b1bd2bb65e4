/*
 * Renders a checkable, lazily loaded tree of BaseElement items as a flat, virtualized list, with a
 * toolbar for expanding, checking and managing selection presets. The tree lives in Data. Each
 * Virtualize request calls GetVirtData, which rebuilds VirtData by walking expanded nodes through
 * CollectVisibleItems and then returns the requested window. Missing children are fetched on
 * demand through the cascaded RequestChildsFunc, given the node's path as JSON, and
 * GetAndAddChilds merges them into the node. EnsureRefs and EnsureHierarchy then load the nodes
 * that a new item's reference paths point to, so check states can be reconciled. Presets are
 * applied by walking their stored paths, and are saved or edited through dialogs, with changes
 * passed out through SetPresetAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using TordeTra.Components;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager.Shared.FastComponents
{
	/// <summary>
	/// Generic over element types derived from BaseElement&lt;T&gt;, so Children, ChildrenHash,
	/// Parent and the path helpers are all typed as T. Validation for IValidatableComponent is done
	/// by Validate.
	/// </summary>
	public class FastTreeView<T> : ComponentBase, IValidatableComponent where T : BaseElement<T>
	{
		/// <summary>
		/// Root nodes of the tree. The first root's ReadOnly flag and data type stand for the whole
		/// tree in OnParametersSetAsync and OnTemplateMenuSave.
		/// </summary>
		[Parameter]
		public HashSet<T> Data { get; set; } = new HashSet<T>();

		/// <summary>
		/// Saved selection templates shown in the templates menu. OnTemplateMenuEdit replaces its
		/// contents in place.
		/// </summary>
		[Parameter]
		public List<FastTreePreset> Presets { get; set; } = new List<FastTreePreset>();

		/// <summary>
		/// Copied onto every root node by SetCheckSelectMode on the first non-empty parameter set,
		/// and again whenever the mode menu picks a new mode.
		/// </summary>
		[Parameter]
		public CheckSelectMode CheckSelectMode { get; set; } = CheckSelectMode.Children;

		/// <summary>
		/// When true, the toolbar shows the menu for switching CheckSelectMode.
		/// </summary>
		[Parameter]
		public bool ChangeSelectMode { get; set; }

		/// <summary>
		/// Preset currently applied, compared by reference to choose its checked icon. Inverting
		/// checks and picking the same preset again both clear it.
		/// </summary>
		public FastTreePreset SelectedPreset { get; set; }

		[Parameter]
		public bool ShowTooltips { get; set; }

		/// <summary>
		/// Enables SelectedItem, the expand and collapse buttons for the selected subtree, and a
		/// taller minimum height.
		/// </summary>
		[Parameter]
		public bool SelectableItems { get; set; }

		[Parameter]
		public bool ShowPartlyCheck { get; set; }

		/// <summary>
		/// Shows the filter text field above the list.
		/// </summary>
		[Parameter]
		public bool SearchElements { get; set; }

		/// <summary>
		/// Backing field for FilterString. It starts empty, so no filter applies.
		/// </summary>
		private string _filterString = "";
		public string FilterString { 
			get => _filterString; 
			// Only a changed value triggers a refresh, so repeated equal values from the text
			// field do not rebuild the list. UpdateData re-runs the filter through the Virtualize
			// provider.
			set {
				if (_filterString != value) {
					_filterString = value;
					UpdateData();
				}
			}
		}

		/// <summary>
		/// Supplied by an ancestor. It receives a serialized TreeViewPath and returns that node's
		/// direct children. When it is null, nothing is fetched and only children already in Data
		/// are shown.
		/// </summary>
		[CascadingParameter(Name = "RequestChildsFunc")]
		public Func<string, Task<HashSet<T>>> RequestChildsFunc { get; set; }

		/// <summary>
		/// Taken from the first root node. When true, it disables the check, invert, template and
		/// mode controls.
		/// </summary>
		private bool ReadOnlyData { get; set; } = false;

		[Parameter]
		public Action<string, byte> SendDataAction { get; set; }

		/// <summary>
		/// Called with a serialized FastTreePreset and its data type on save and on rename. It is
		/// also called, with a preset holding only an Id, for each preset removed in the edit
		/// dialog.
		/// </summary>
		[Parameter]
		public Action<string, byte> SetPresetAction { get; set; }

		[Inject]
		private IDialogService DialogService { get; set; }

		[Inject]
		private ICacheLocalesService CacheTR { get; set; }

		/// <summary>
		/// Starts as a new LocalesService, so text built before OnInitialized finishes comes from
		/// this instance.
		/// </summary>
		private ILocalesService TR = new LocalesService();

		/// <summary>
		/// Flat list of visible nodes in display order. It is rebuilt on every provider call and
		/// sliced by index.
		/// </summary>
		private List<T> VirtData { get; set; } = new List<T>();

		public HashSet<T> EnsuredOrigs = new HashSet<T>();

		private T _selectedItem;

		public T SelectedItem
		{
			get => _selectedItem;

			// Ignored unless SelectableItems is set. Assigning the already selected item clears
			// the selection, so a second click toggles it off.
			set
			{
				if (!SelectableItems) return;

				if (_selectedItem == value)
					_selectedItem = null;
				else
					_selectedItem = value;

				InvokeStateHasChanged();
			}
		}

		/// <summary>
		/// Minimum height of the outer paper. Selectable mode adds 80px: 338px versus 418px.
		/// </summary>
		private string _compHeight
		{
			get
			{
				if (!SelectableItems)
					return "338px";
				else
					return "418px";
			}
		}

		/// <summary>
		/// Set by the toolbar toggle. Hides nodes that have no checked node in their loaded
		/// subtree.
		/// </summary>
		private bool _showOnlyChecked { get; set; } = false;

		/// <summary>
		/// Drives the loading overlay. It is raised on a fetch and lowered after the next list
		/// refresh.
		/// </summary>
		private bool _showElementsPreloader { get; set; } = false;

		/// <summary>
		/// Set by Validate when nothing is checked. It outlines the list and shows an error line.
		/// </summary>
		private bool _hasValidationError { get; set; } = false;

		/// <summary>
		/// Loads the plugin's localization file and re-renders once it arrives.
		/// </summary>
		protected override async void OnInitialized()
		{
			TR = await CacheTR.GetLocalizationForFileAsync("web/plugins/ReportsManager.UI.dll.tr");
			StateHasChanged();
		}

		/// <summary>
		/// Builds an SVG image element that points into the plugin's asset folder, offset by 2px,
		/// for use as MudBlazor icon markup.
		/// </summary>
		private string MakeSvgIcon(string imagePath, int width = 20, int height = 20)
		{
			return $"<image width=\"{width}\" height=\"{height}\" x=\"2px\" y=\"2px\" xlink:href=\"/assets/web/plugins/ReportsManager.UI/{imagePath}\"/>";
		}

		/// <summary>
		/// Turns the literal backslash-n sequence in translated captions into line breaks. It
		/// returns raw markup so the br tags are not HTML-encoded.
		/// </summary>
		private MarkupString GetSelectCaption(string caption)
		{
			caption = caption.Replace("\\n", "<br/>");
			return (MarkupString)caption;
		}

		/// <summary>
		/// Example: caption true and disabled true gives "tree-view-selection-caption
		/// tree-view-selection-disabled".
		/// </summary>
		private string GetSelectionTextClass(bool caption, bool disabled)
		{
			string resultClass = "";
			if (caption)
				resultClass = "tree-view-selection-caption";
			else
				resultClass = "tree-view-selection";
			return resultClass + (disabled ? " tree-view-selection-disabled" : "");
		}

		/// <summary>
		/// Disabled select-mode items, including the mode currently in use, get a grey background.
		/// </summary>
		private string GetSelectionStyle(bool disabled)
		{
			if (!disabled)
				return "";
			return "background-color: #c4c4c4";
		}

		/// <summary>
		/// The body runs once, after Data first arrives non-empty. While Data is empty it keeps
		/// waiting, so a tree filled later still initializes.
		/// </summary>
		protected override async Task OnParametersSetAsync()
		{
			if (!_initalized && Data.Count > 0)
			{
				ReadOnlyData = Data.First().ReadOnly;
				SetCheckSelectMode(CheckSelectMode);
				// The refresh goes through the Virtualize reference. Before the first render it
				// returns without work, and the first render's provider call builds the list
				// instead.
				await InvokeAsync(UpdateDataAsync);
				_initalized = true;
			}
		}

		/// <summary>
		/// Only root nodes are assigned the mode directly here.
		/// </summary>
		protected void SetCheckSelectMode(CheckSelectMode mode)
		{
			CheckSelectMode = mode;
			foreach (T item in Data)
			{
				item.CheckSelectMode = CheckSelectMode;
			}
		}

		/// <summary>
		/// Replaces item's children with the fetched list, reusing existing instances whose ids
		/// match so their state survives. Children missing from the new list are dropped. Only
		/// brand-new children get the parent link and reference resolution.
		/// </summary>
		public async Task GetAndAddChilds(T item)
		{
			if (RequestChildsFunc == null) return;

			// Raises the overlay once per batch; UpdateData and UpdateDataAsync lower it after the
			// list refreshes.
			if (!_showElementsPreloader)
			{
				_showElementsPreloader = true;
				await InvokeAsync(StateHasChanged);
			}

			// The request identifies the node by its id path from the root plus its data type.
			TreeViewPath currentItemPath = new TreeViewPath(item.PathToThis(), item.GetDataType());
			HashSet<T> ch = await RequestChildsFunc(JsonSerializer.Serialize(currentItemPath, StaticValues.JSON_SERIALIZER_OPTIONS));

			HashSet<T> children = new HashSet<T>();
			Dictionary<string, T> childrenHash = new Dictionary<string, T>();
			List<T> tempChilds = new List<T>();
			
			foreach(T newItem in ch)
			{
				// Looks the id up in the old hash; a match keeps the existing object in place of
				// the fetched one.
				item.ChildrenHash.TryGetValue(newItem.GetId(), out var tItem);
				if (tItem != null)
				{
					children.Add(tItem);
					// Dictionary.Add throws on a duplicate key, so the fetched children must have
					// distinct ids.
					childrenHash.Add(tItem.GetId(), tItem);
				}
				else
				{
					children.Add(newItem);
					childrenHash.Add(newItem.GetId(), newItem);
					newItem.Parent = item;
					tempChilds.Add(newItem);
				}
			}

			// Children and the hash are swapped only after the loop, so the lookups above still
			// see the old hash.
			item.Children = children;
			item.ChildrenHash = childrenHash;

			// References are resolved after the new children are attached, because EnsureRefs may
			// walk paths that pass through this item.
			foreach (T child in tempChilds)
			{
				await EnsureRefs(child);
			}
		}

		/// <summary>
		/// Makes sure the nodes that a just-loaded item refers to are present, fetching missing
		/// levels as needed. It then re-syncs the check state of the item and those nodes with
		/// their parents. An item with OrigPath gets that original as Ref; otherwise each of its
		/// RefsPaths is loaded.
		/// </summary>
		public async Task EnsureRefs(T item)
		{
			// The root index by id is built lazily and reused. It covers only the root level;
			// deeper lookups go through each node's ChildrenHash.
			if (_hashedData == null)
				_hashedData = new Dictionary<string, T>(Data.Select((x) => new KeyValuePair<string, T>(x.GetId(), x)));

			// Remembers nodes found through EnsureHierarchy, so the final loop can use them before
			// walking a path again.
			Dictionary<TreeViewPath, T> cachedRefs = new Dictionary<TreeViewPath, T>();

			if (item.OrigPath != null)
			{
				T originalItem = GetElementByPath(item.OrigPath.Path, _hashedData);
				if (originalItem != null)
				{
					item.Ref = originalItem;
				}
				else
				{
					T orig = await EnsureHierarchy(_hashedData, item.OrigPath);
					item.Ref = orig;
					cachedRefs.Add(item.OrigPath, item);
				}
			}
			else if (item.RefsPaths.Count > 0)
			{
				foreach (TreeViewPath refPath in item.RefsPaths)
				{
					T elementInList = GetElementByPath(refPath.Path, _hashedData);
					if (elementInList == null)
					{
						elementInList = await EnsureHierarchy(_hashedData, refPath);
						
						if (elementInList != null)
							cachedRefs.Add(refPath, elementInList);
					}
				}
			}

			// Read-only items are loaded, but their checks are not reconciled.
			if (item.ReadOnly == true)
				return;

			item.VerifyCheckWithParent();
			if (item.Ref != null)
				item.Ref.VerifyCheckWithParent();
			// Each referenced node is re-synced as well. The cached node is used first, otherwise
			// a fresh lookup, and a path that could not be loaded is skipped.
			foreach (TreeViewPath refPath in item.RefsPaths)
			{
				T r = cachedRefs.GetValueOrDefault(refPath);
				if (r == null)
					r = GetElementByPath(refPath.Path, _hashedData);
				
				if (r != null)
					r.VerifyCheckWithParent();
			}
		}

		/// <summary>
		/// Walks tvp one id at a time and fetches a node's children through GetAndAddChilds when
		/// the next id is missing. A miss at the root level is not fetched. Example: for [A, B, C]
		/// with B's children unloaded, it finds A and B, loads B's children, then resolves C from
		/// the root.
		/// </summary>
		private async Task<T> EnsureHierarchy(Dictionary<string, T> children, TreeViewPath tvp)
		{
			if (_hashedData == null)
				_hashedData = new Dictionary<string, T>(Data.Select((x) => new KeyValuePair<string, T>(x.GetId(), x)));

			T currentItem = null;
			foreach (string node in tvp.Path)
			{
				T item = null;
				children.TryGetValue(node, out item);
				if (item == null && currentItem != null) /* currentItem == null - включая только проверка на корень */
				{
					await GetAndAddChilds(currentItem);
					// Re-resolves the prefix ending at node from the root, because GetAndAddChilds
					// replaced currentItem.ChildrenHash and the local dictionary is stale.
					item = GetElementByPath(tvp.Path.TakeWhile(x => x != node).Append(node).ToList(), _hashedData); /* ЭТО УЧИТЫВАЕТ, ЧТО ДЕТИ ПОДГРУЗИЛИСЬ */
				}
				currentItem = item;
				// Descends a level: the next id is looked up among this node's children.
				if (currentItem != null)
					children = currentItem.ChildrenHash;
			}

			return currentItem;
		}

		/// <summary>
		/// Lookup cache for GetElementByPath, keyed by a TreeViewPath built with data type 0.
		/// </summary>
		Dictionary<TreeViewPath, T> _cachedObjects = new Dictionary<TreeViewPath, T>();
		Dictionary<string, T> _hashedData;

		/// <summary>
		/// Resolves a path of ids by recursing one level at a time through ChildrenHash, starting
		/// at childs or at the root index. It returns null when the path is empty or any id is
		/// missing, and it never fetches.
		/// </summary>
		private T GetElementByPath(IEnumerable<string> tvp, Dictionary<string, T> childs = null)
		{
			T elem;
			if (_cachedObjects.TryGetValue(new TreeViewPath(tvp.ToList(), 0), out elem))
				return elem;

			T element = null;
			// Builds the root index on first use if EnsureRefs or EnsureHierarchy has not already.
			if (childs == null)
				childs = _hashedData ?? (_hashedData = (new Dictionary<string, T>(Data.Select((x) => new KeyValuePair<string, T>(x.GetId(), x)))));

			if (tvp.Any())
			{
				string configKey = tvp.First();
				if (childs.TryGetValue(configKey, out T child))
				{
					// Each recursion passes the remaining ids. For example, [A, B] finds A among
					// the roots, then B in A's ChildrenHash.
					if (tvp.Count() > 1)
						element = GetElementByPath(tvp.Skip(1), child.ChildrenHash);
					else
						element = child;
					return element;
				}
			}

			if (element != null)
			{
				_cachedObjects.TryAdd(new TreeViewPath(tvp.ToList(), 0), element);
			}

			return element;
		}

		/// <summary>
		/// Sets every loaded node to check, recursing through Children; unloaded children are not
		/// touched. SelectedPreset is cleared only when asked, and the calls in this class pass
		/// false.
		/// </summary>
		public void CheckAllItems(bool check, bool defaultingSelectedTemplate = false)
		{
			foreach (T item in Data)
			{
				RecursiveCheckChildItems(item, check);
			}
			if (defaultingSelectedTemplate)
				SelectedPreset = null;
		}

		/// <summary>
		/// Assigns Checked at every level, references included, unlike RecursiveInvertCheckedItems.
		/// </summary>
		private void RecursiveCheckChildItems(T el, bool check)
		{
			el.Checked = check;
			foreach (T child in el.Children)
			{
				RecursiveCheckChildItems(child, check);
			}
		}

		/// <summary>
		/// Expands every node that has children, loading them on the way, then refreshes the list
		/// once.
		/// </summary>
		private async Task ExpandAll()
		{
			await RecursiveExpandChildren(Data, true);
			await UpdateDataAsync();
		}

		private async Task CollapseAll()
		{
			await RecursiveExpandChildren(Data, false);
			await UpdateDataAsync();
		}

		/// <summary>
		/// Acts only on the selected item's subtree; the toolbar disables this button when nothing
		/// is selected.
		/// </summary>
		private async Task ExpandChilds()
		{
			if (SelectedItem != null)
			{
				await RecursiveExpandChildren(new HashSet<T>() { SelectedItem }, true);
				await UpdateDataAsync();
			}
		}

		private async Task CollapseChilds()
		{
			if (SelectedItem != null)
			{
				await RecursiveExpandChildren(new HashSet<T>() { SelectedItem }, false);
				await UpdateDataAsync();
			}
		}

		/// <summary>
		/// Changes Expanded only on nodes that have children, loads children for each node it
		/// changes, then recurses into them. Collapsing also descends, so the whole loaded subtree
		/// ends up collapsed.
		/// </summary>
		private async Task RecursiveExpandChildren(IEnumerable<T> children, bool expand)
		{
			foreach (T child in children)
			{
				if (child.Expanded != expand && child.HasChildren)
				{
					child.Expanded = expand;
					await EnsureChildren(child);
				}
				await RecursiveExpandChildren(child.Children, expand);
			}
		}

		/// <summary>
		/// Ids whose children fetch is running. A second EnsureChildren for the same node during
		/// the await skips the request.
		/// </summary>
		private HashSet<string> _childrenRequests = new HashSet<string>();
		public bool IsChildrenRequest(T element)
		{
			return _childrenRequests.Contains(element.GetId());
		}

		/// <summary>
		/// Fetches only when no children are loaded, the node is not a reference, the node reports
		/// some children, and no fetch for that id is running.
		/// </summary>
		public async Task EnsureChildren(T element)
		{ 
			if (!IsChildrenRequest(element) && !element.IsReference && element.Children.Count == 0 && element.ChildrenCount > 0) //получаем только без потоков так как FastTreeView не паралелльный элемент
			{
				if (RequestChildsFunc == null) return;
				_childrenRequests.Add(element.GetId());
				await GetAndAddChilds(element);
				_childrenRequests.Remove(element.GetId());
			}
			// Children that arrived with the tree get their parent link here, as fetched ones get it
			// in GetAndAddChilds, so that their paths start at the root.
			foreach (T child in element.Children)
				child.Parent = element;
		}

		/// <summary>
		/// Flips Checked on every loaded non-reference node and drops the preset, since the checks
		/// no longer match it.
		/// </summary>
		public void InvertCheckedItems()
		{
			foreach (T item in Data)
			{
				RecursiveInvertCheckedItems(item);
			}
			SelectedPreset = null;
		}

		public void RecursiveInvertCheckedItems(T el)
		{
			// Reference nodes keep their state, but their children are still inverted.
			bool invertedValue = !el.Checked;

			if (!el.IsReference)
				el.Checked = invertedValue;

			foreach (T child in el.Children)
				RecursiveInvertCheckedItems(child);
		}

		/// <summary>
		/// Bound to the toolbar toggle. The new flag takes effect on the provider call triggered by
		/// the refresh.
		/// </summary>
		protected async Task OnToggledChanged(bool showOnlyChecked)
		{
			_showOnlyChecked = showOnlyChecked;
			await UpdateDataAsync();
		}

		/// <summary>
		/// Returns one of two inline SVG path markups, chosen by reference equality with
		/// SelectedPreset.
		/// </summary>
		protected string GetTemplateCheckBoxIcon(FastTreePreset template)
		{
			if (template == SelectedPreset)
				return "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 3H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm0 16H5V5h14v14zM17.99 9l-1.41-1.42-6.59 6.59-2.58-2.57-1.42 1.41 4 3.99z\"/>";
			else
				return "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 5v14H5V5h14m0-2H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2z\"/>";
		}

		/// <summary>
		/// Picking a template first unchecks every loaded node; picking the active one again just
		/// clears it, leaving all unchecked. Otherwise each stored path is applied under every
		/// root: data type 1 checks the node and any other value unchecks it.
		/// </summary>
		protected async void OnTemplateMenuPick(FastTreePreset template)
		{
			CheckAllItems(false);
			if (SelectedPreset == template)
			{
				SelectedPreset = null;
				return;
			}
			else
			{
				SelectedPreset = template;
			}
			foreach (TreeViewPath tvp in template.SelectedList.Values)
			{
				foreach (T item in Data)
				{
					// CheckByPath ignores roots whose id differs from the first path id, so only
					// the matching root descends.
					await CheckByPath(tvp.Path, item, tvp.DataType == 1);
				}
			}
			ClearValidationError();
			await UpdateDataAsync();
		}

		/// <summary>
		/// Snapshots the current checks as paths and refuses to save when an existing preset holds
		/// the same set. Otherwise it asks for a name and hands the serialized preset to
		/// SetPresetAction. Presets itself is not changed here.
		/// </summary>
		protected async Task OnTemplateMenuSave()
		{
			FastTreePreset resultTemplate = new FastTreePreset();
			resultTemplate.SelectedList.Include = true;
			resultTemplate.SelectedList.Values = CollectCheckedPaths(Data);
			bool contain = false;
			foreach (FastTreePreset templ in Presets)
			{
				// Sets are compared only when their sizes match. Every path of the existing preset
				// must then be found by hash code, and a full match stops the search.
				if (resultTemplate.SelectedList.Values.Count == templ.SelectedList.Values.Count)
				{
					contain = true;
					foreach (TreeViewPath pth in templ.SelectedList.Values)
					{
						if (resultTemplate.SelectedList.Values.Find(x => x.GetHashCode() == pth.GetHashCode()) == null)
						{
							contain = false;
							break;
						}
					}
					if (contain)
						break;
				}
			}
			if (contain)
			{
				await DialogService.ShowMessageBox(TR["Template cannot be saved!"], TR["Template with same selected items exists!"], "OK");
				return;
			}

			string TemplateName = "";

			DialogParameters<FastTreePresetCreateDialog> parameters = new DialogParameters<FastTreePresetCreateDialog>
			{
				{ x => x.CheckNameFunc, (y) =>
				{
					// Name check for the dialog: returns a localized error when a preset already
					// has the transformed name, or an empty string otherwise.
					return Presets.Find(z => z.Name == Tools.Helpers.TransformPresetName(y)) != null ? TR["Template with the same name exists!"] : "";
				} }
			};
			IDialogReference dialog = await DialogService.ShowAsync<FastTreePresetCreateDialog>(TR["New selected objects template"], parameters);
			DialogResult dialogResult = await dialog.Result;
			if (dialogResult != null && !dialogResult.Canceled)
			{
				TemplateName = dialogResult.Data as string;
			}
			
			// A cancelled dialog, a missing result or an empty name ends without saving.
			if (dialogResult == null || dialogResult.Canceled || string.IsNullOrEmpty(TemplateName))
				return;

			resultTemplate.Name = TemplateName;
			// The data type comes from the first root node; First throws when Data is empty.
			resultTemplate.DataType = Data.First().GetDataType();
			SetPresetAction.Invoke(JsonSerializer.Serialize(resultTemplate), resultTemplate.DataType);
		}

		/// <summary>
		/// Passes the dialog new preset objects carrying Id, DataType, Name and SelectedList, so
		/// name edits in the dialog leave Presets as it is until confirmed.
		/// </summary>
		protected async Task OnTemplateMenuEdit()
		{
			if (Presets == null || Presets.Count < 0)
				return;
			List<FastTreePreset> templates = new List<FastTreePreset>();
			foreach (FastTreePreset preset in Presets)
			{
				templates.Add(new FastTreePreset()
				{
					Id = preset.Id,
					DataType = preset.DataType,
					Name = preset.Name,
					SelectedList = preset.SelectedList
				});
			}

			DialogParameters<FastTreePresetEditDialog> parameters = new DialogParameters<FastTreePresetEditDialog>
			{
				{ x=>x.Templates, templates }
			};
			IDialogReference dialog = await DialogService.ShowAsync<FastTreePresetEditDialog>(TR["Edit selection templates"], parameters);
			DialogResult dialogResult = await dialog.Result;
			if (dialogResult != null && !dialogResult.Canceled)
			{
				if (dialogResult.Data is List<FastTreePreset> templates_) //Replace inplace
				{
					// Each old preset is matched by Id. A renamed one is sent whole, and one
					// removed in the dialog is sent as a new FastTreePreset holding only its Id,
					// with the old data type.
					foreach (FastTreePreset oldTemplate in Presets) 
					{
						var newTemplate = templates_.Find(x => x.Id == oldTemplate.Id);
						if (newTemplate != null)
						{
							if (oldTemplate.Name != newTemplate.Name)
							{
								SetPresetAction.Invoke(JsonSerializer.Serialize(newTemplate), newTemplate.DataType);
							}
						}
						else
						{
							SetPresetAction.Invoke(JsonSerializer.Serialize(new FastTreePreset() { Id = oldTemplate.Id }), oldTemplate.DataType);
						}
					}
					// Presets is refilled in place rather than replaced, so the list object passed
					// in as the parameter holds the dialog's result.
					Presets.Clear();
					foreach (FastTreePreset t in templates_)
						Presets.Add(t);

					// Re-points SelectedPreset to the new object with the same Id, or to null if
					// that preset was removed, so the reference comparison for its icon still
					// works.
					if (SelectedPreset != null)
						SelectedPreset = Presets.Find(x => x.Id == SelectedPreset.Id);
				}
			}
		}

		/// <summary>
		/// Matches path[0] against parent, then loads parent's children and tries the rest of the
		/// path on each child. Only the node at the end of the path changes. Example: path [A, B]
		/// with check true under root A sets B.Checked.
		/// </summary>
		private async Task CheckByPath(List<string> path, T parent, bool check)
		{
			if (parent.GetId() == path[0])
			{
				if (path.Count == 1)
					parent.Checked = check;
				else
				{
					if (path.Count > 1)
					{
						await EnsureChildren(parent);
						foreach (T child in parent.Children)
							await CheckByPath(path.Skip(1).ToList(), child, check);
					}
				}
			}
		}

		/// <summary>
		/// Builds preset paths. A non-reference node is included when it or an ancestor is checked
		/// and it is not partly checked; it gets data type 1 for its own check and 0 when included
		/// only through an ancestor. Example: a checked A with an unchecked child B yields A with 1
		/// and B with 0.
		/// </summary>
		internal static List<TreeViewPath> CollectCheckedPaths(HashSet<T> items, bool parentChecked = false)
		{
			List<TreeViewPath> resultList = new List<TreeViewPath>();
			foreach (T item in items)
			{
				if (!item.IsReference && (item.Checked || parentChecked) && !item.IsPartlyChecked()) //В PartlyCheck не нужны
					resultList.Add(new TreeViewPath(item.PathToThis(), (byte)(item.Checked ? 1 : 0)));
				resultList.AddRange(CollectCheckedPaths(item.Children, parentChecked || item.Checked));
			}
			return resultList;
		}

		/// <summary>
		/// Fire-and-forget counterpart of UpdateDataAsync, used by the synchronous FilterString
		/// setter.
		/// </summary>
		public async void UpdateData()
		{
			if (DataVirtualize == null) return; // Может инициализироваться только после рендера предыдущего
			// Makes Virtualize call GetVirtData again, which rebuilds VirtData with the current
			// filter and toggle.
			await DataVirtualize.RefreshDataAsync();
			// The overlay is lowered only after the refresh, so it covers both the fetch and the
			// rebuild.
			_showElementsPreloader = false;
			await InvokeAsync(InvokeStateHasChanged);
		}

		public async Task UpdateDataAsync()
		{
			if (DataVirtualize == null) return; // Может инициализироваться только после рендера предыдущего
			await DataVirtualize.RefreshDataAsync();
			_showElementsPreloader = false;
			await InvokeAsync(InvokeStateHasChanged);
		}

		/// <summary>
		/// Captured during rendering; null until the first render completes.
		/// </summary>
		Virtualize<T> DataVirtualize;

		/// <summary>
		/// Items provider for Virtualize. It rebuilds the whole visible list on the renderer's
		/// context for every request, then returns the requested window and the total count that
		/// sizes the scroll area. Example: StartIndex 40 and Count 20 over 100 visible nodes
		/// returns nodes 40 to 59 with total 100.
		/// </summary>
		private async ValueTask<ItemsProviderResult<T>> GetVirtData(ItemsProviderRequest request)
		{
			await InvokeAsync(async () => 
			{
				await UpdateVirtData();
			});
			
			IEnumerable<T> chunk = VirtData.Skip(request.StartIndex).Take(request.Count);
			int totalCount = VirtData.Count;
			return new ItemsProviderResult<T>(chunk, totalCount);
		}

		/// <summary>
		/// Set once the first non-empty Data has been processed in OnParametersSetAsync.
		/// </summary>
		private bool _initalized = false;
		/// <summary>
		/// Passes EnsureChildren so that filtering can load children while it searches.
		/// </summary>
		public async Task UpdateVirtData()
		{
			VirtData = await CollectVisibleItems(Data, _showOnlyChecked, EnsureChildren, FilterString);
		}

		/// <summary>
		/// Rows taken by an expanded parent's descendants: its direct children plus, recursively,
		/// those of expanded children; a collapsed parent counts 0. Example: expanded A with B
		/// (expanded, two children) and C (collapsed) gives 2 + 2 = 4.
		/// </summary>
		internal static int CountVisibleChildren(T parent)
		{ 
			int totalChildElements = parent.Expanded ? parent.Children.Count : 0;
			if (parent.Expanded)
			{
				foreach (T child in parent.Children)
					totalChildElements += CountVisibleChildren(child);
			}
			return totalChildElements;
		}

		/// <summary>
		/// Text dump of the loaded tree, one line per node with one '+' per depth level. Each line
		/// shows checked and partly-checked state, the name, reported versus loaded child counts,
		/// and the reference flag.
		/// </summary>
		public string PromptDataState(HashSet<T> children = null, int level = 0)
		{
			string data = "";

			if (children == null)
				children = Data;
			foreach (T child in children)
			{
				string tabs = new string('+', level);
				data += $"{tabs} {child.Checked}({child.IsPartlyChecked()}) {child.Name} {child.ChildrenCount}({child.Children.Count}) IsRef: {child.IsReference}\n";
				data += PromptDataState(child.Children, level + 1);
			}
			return data;
		}

		/// <summary>
		/// True when the node reports more children than are loaded.
		/// </summary>
		internal static bool HasUnloadedChildren(T item)
		{
			return item.Children.Count < item.ChildrenCount;
		}

		/// <summary>
		/// A node matches when its name contains the filter or any descendant matches. Children are
		/// loaded through ensureChildrenFunc on the way, so a search can trigger requests deep in
		/// the tree. The loop stops at the first matching child.
		/// </summary>
		internal static async Task<bool> MatchesFilter(T item, string filter, Func<T, Task> ensureChildrenFunc)
		{
			if (ContainsIgnoreCase(item.Name, filter))
				return true;
			if (HasUnloadedChildren(item))
				await ensureChildrenFunc(item);
			bool found = false;
			foreach (T child in item.Children)
			{ 
				if (await MatchesFilter(child, filter, ensureChildrenFunc))
				{
					found = true;
					break;
				}
			}
			return found;
		}

		internal static bool ContainsIgnoreCase(string text, string filter)
		{
			// Both sides are lowercased with the current culture before comparing.
			return text.ToLower().Contains(filter.ToLower());
		}

		/// <summary>
		/// Depth-first over loaded nodes only; returns at the first checked node.
		/// </summary>
		internal static bool HasCheckedDescendant(HashSet<T> children)
		{
			foreach (T child in children)
			{
				if (child.Checked)
					return true;
				else if (HasCheckedDescendant(child.Children))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Flattens the tree into display order: each node that passes the filter is followed by
		/// its subtree's visible nodes when it is expanded, and a node failing the filter hides its
		/// whole subtree. With showOnlyChecked, a node is listed only when it or a loaded
		/// descendant is checked, but its expanded children are still visited.
		/// </summary>
		internal static async Task<List<T>> CollectVisibleItems(HashSet<T> items, bool showOnlyChecked, Func<T, Task> ensureChildrenFunc, string filterString = null)
		{
			List<T> visibleChilds = new List<T>();
			foreach (T item in items)
			{
				if (!string.IsNullOrEmpty(filterString) && !await MatchesFilter(item, filterString, ensureChildrenFunc))
					continue;
				if ((showOnlyChecked && (item.Checked || HasCheckedDescendant(item.Children))) || !showOnlyChecked)
				{ 
					visibleChilds.Add(item);
				}
				if (item.Expanded)
				{
					visibleChilds.AddRange(await CollectVisibleItems(item.Children, showOnlyChecked, ensureChildrenFunc, filterString));
				}
			}
			return visibleChilds;
		}

		/// <summary>
		/// Called after a template is applied, so the error outline goes away once the checks
		/// change.
		/// </summary>
		public void ClearValidationError()
		{
			_hasValidationError = false;
		}

		/// <summary>
		/// Returns a localized message when the tree has nodes but no loaded node is checked, and
		/// null otherwise; an empty Data always passes. It also sets the flag that outlines the
		/// list.
		/// </summary>
		public string Validate()
		{
			bool isAnySelected(HashSet<T> items)
			{
				foreach (T item in items)
				{
					if (item.Checked) return true;
					if (isAnySelected(item.Children)) return true;
				}
				return false;
			}

			if (Data.Count > 0 && !isAnySelected(Data))
			{
				_hasValidationError = true;
				return TR["Select at least one item"];
			}
			_hasValidationError = false;
			return null;
		}

		/// <summary>
		/// Public entry for re-rendering, also passed as the delegate to InvokeAsync above.
		/// </summary>
		public void InvokeStateHasChanged()
		{
			StateHasChanged();
		}

		/// <summary>
		/// Inline style block emitted at the top of each render. It sets margins for tree items and
		/// select-mode text, 24px item buttons, and half opacity for disabled icon buttons.
		/// </summary>
		private const string TreeViewStyles = "<style>\n\tp.tree-view-item {\n\t\tmargin-bottom: 0px;\n\t}\n\n\tbutton.tree-view-item-button {\n\t\theight: 24px;\n\t\twidth: 24px;\n\t}\n\n\t.mud-icon-button:disabled,\n\t.mud-icon-button[disabled] {\n\t\tfilter: opacity(50%);\n\t}\n\n\tp.tree-view-selection {\n\t\tmargin:0;\n\t\tline-height: 1.2;\n\t}\n\n\tp.tree-view-selection-disabled {\n\t\tcolor: var(--mud-palette-action-disabled) !important;\n\t}\n\tp.tree-view-selection-caption {\n\t\tmargin:0;\n\t\tline-height: 1.2;\n\t\tfont-size: 1rem;\n\t\tcolor: var(--mud-palette-gray-dark);\n\t}\n</style>\n\n";

		/// <summary>
		/// SVG path markup for the filter field's end adornment.
		/// </summary>
		private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

		/// <summary>
		/// Hand-built render tree: an outer paper holding the item area beside the toolbar.
		/// Sequence numbers are fixed per position so the diff can match frames between renders.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.AddMarkupContent(0, TreeViewStyles);
			builder.OpenComponent<MudPaper>(1);
			builder.AddComponentParameter(2, "Elevation", 0);
			builder.AddComponentParameter(3, "Class", "d-flex flex-row pt-2 pb-2 pl-1 overflow-hidden");
			builder.AddComponentParameter(4, "Style", "flex: 1 1 100%");
			builder.AddComponentParameter(5, "MinHeight", _compHeight);
			builder.AddComponentParameter(6, "Width", "100%");
			builder.AddAttribute(7, "ChildContent", (RenderFragment)(paper =>
			{
				BuildItemsArea(paper);
				BuildToolbar(paper);
			}));
			builder.CloseComponent();
		}

		private void BuildItemsArea(RenderTreeBuilder builder)
		{
			// OpenRegion gives the nested builders their own sequence numbering, starting at 0.
			builder.OpenRegion(0);
			builder.OpenComponent<MudStack>(0);
			builder.AddComponentParameter(1, "Class", "d-flex flex-row overflow-hidden relative");
			builder.AddComponentParameter(2, "Spacing", 1);
			builder.AddComponentParameter(3, "Style", "flex: 1 1 100%");
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(stack =>
			{
				if (SearchElements)
				{
					stack.OpenComponent<MudTextField<string>>(0);
					stack.AddComponentParameter(1, "Placeholder", TR["Find Events"]);
					// Immediate updates the value while typing, held back by a 100 ms debounce
					// before FilterString is set.
					stack.AddComponentParameter(2, "DebounceInterval", 100d);
					stack.AddComponentParameter(3, "Margin", Margin.Dense);
					stack.AddComponentParameter(4, "Immediate", true);
					stack.AddComponentParameter(5, "Class", "flex-grow-0 px-2 pt-1");
					stack.AddComponentParameter(6, "Variant", Variant.Outlined);
					stack.AddComponentParameter(7, "AdornmentIcon", SearchIcon);
					stack.AddComponentParameter(8, "Adornment", Adornment.End);
					stack.AddComponentParameter(9, "Clearable", true);
					stack.AddAttribute(10, "spellcheck", "false");
					stack.AddAttribute(11, "autocomplete", "none");
					stack.AddComponentParameter(12, "Value", FilterString);
					// Assigning FilterString triggers UpdateData through its setter.
					stack.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FilterString = value));
					stack.CloseComponent();
				}

				if (_hasValidationError)
				{
					stack.OpenComponent<MudText>(14);
					stack.AddComponentParameter(15, "Typo", Typo.subtitle2);
					stack.AddComponentParameter(16, "Color", Color.Error);
					stack.AddComponentParameter(17, "GutterBottom", false);
					stack.AddComponentParameter(18, "Class", "px-2");
					stack.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddContent(0, TR["Select at least one item!"])));
					stack.CloseComponent();
				}

				stack.OpenComponent<MudPaper>(20);
				stack.AddComponentParameter(21, "Outlined", _hasValidationError);
				stack.AddComponentParameter(22, "Elevation", 0);
				stack.AddComponentParameter(23, "Class", "overflow-scroll pa-2 flex-grow-1");
				stack.AddComponentParameter(24, "Style", "border-color: var(--mud-palette-error);");
				stack.AddComponentParameter(25, "Width", "100%");
				stack.AddComponentParameter(26, "Height", "100%");
				stack.AddAttribute(27, "ChildContent", (RenderFragment)(content =>
				{
					content.OpenComponent<Virtualize<T>>(0);
					// Virtualize pulls rows through GetVirtData instead of from an Items
					// collection, at 24px per row.
					content.AddComponentParameter(1, "ItemsProvider", new ItemsProviderDelegate<T>(GetVirtData));
					content.AddComponentParameter(2, "ItemSize", 24f);
					content.AddComponentParameter(3, "ItemContent", (RenderFragment<T>)(item => itemBuilder =>
					{
						itemBuilder.OpenComponent<FastTreeViewItem<T>>(0);
						itemBuilder.AddComponentParameter(1, "Model", item);
						// Each row receives the tree component itself alongside its node.
						itemBuilder.AddComponentParameter(2, "TreeView", this);
						itemBuilder.CloseComponent();
					}));
					content.AddComponentParameter(4, "Placeholder", (RenderFragment<PlaceholderContext>)(context => placeholder =>
					{
						placeholder.OpenComponent<MudSkeleton>(0);
						placeholder.CloseComponent();
					}));
					// Captures the Virtualize instance so UpdateData can call RefreshDataAsync on
					// it.
					content.AddComponentReferenceCapture(5, reference => DataVirtualize = (Virtualize<T>)reference);
					content.CloseComponent();
				}));
				stack.CloseComponent();

				stack.OpenComponent<MudOverlay>(28);
				stack.AddComponentParameter(29, "DarkBackground", true);
				stack.AddComponentParameter(30, "Absolute", true);
				// Covers the list while children are being fetched.
				stack.AddComponentParameter(31, "Visible", _showElementsPreloader);
				stack.AddComponentParameter(32, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => _showElementsPreloader = value));
				stack.AddAttribute(33, "ChildContent", (RenderFragment)(overlay =>
				{
					overlay.OpenComponent<LoadingBox>(0);
					overlay.AddComponentParameter(1, "Text", TR["Loading elements..."]);
					overlay.CloseComponent();
				}));
				stack.CloseComponent();
			}));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		/// <summary>
		/// Vertical toolbar. The selected-subtree buttons appear only in selectable mode and are
		/// disabled with no selection; the check buttons are disabled for read-only data.
		/// </summary>
		private void BuildToolbar(RenderTreeBuilder builder)
		{
			builder.OpenRegion(1);
			builder.OpenComponent<MudStack>(0);
			builder.AddComponentParameter(1, "Spacing", 0);
			builder.AddComponentParameter(2, "Justify", Justify.FlexStart);
			builder.AddAttribute(3, "ChildContent", (RenderFragment)(toolbar =>
			{
				AddToolbarButton(toolbar, 0, "assets/web/plugins/ReportsManager.UI/expand_all.svg", TR["Expand all"], EventCallback.Factory.Create(this, ExpandAll), false);
				AddToolbarButton(toolbar, 1, "assets/web/plugins/ReportsManager.UI/collapse_all.svg", TR["Collapse all"], EventCallback.Factory.Create(this, CollapseAll), false);

				if (SelectableItems)
				{
					AddToolbarButton(toolbar, 2, "assets/web/plugins/ReportsManager.UI/expand_all_children.svg", TR["Expand childs"], EventCallback.Factory.Create(this, ExpandChilds), SelectedItem == null);
					AddToolbarButton(toolbar, 3, "assets/web/plugins/ReportsManager.UI/collapse_all_children.svg", TR["Collapse childs"], EventCallback.Factory.Create(this, CollapseChilds), SelectedItem == null);
				}

				AddDivider(toolbar, 4);

				AddToolbarButton(toolbar, 5, "assets/web/plugins/ReportsManager.UI/all_checked.svg", TR["Check all items"], EventCallback.Factory.Create(this, () => CheckAllItems(true, false)), ReadOnlyData);
				AddToolbarButton(toolbar, 6, "assets/web/plugins/ReportsManager.UI/all_unchecked.svg", TR["Uncheck all items"], EventCallback.Factory.Create(this, () => CheckAllItems(false, false)), ReadOnlyData);
				AddToolbarButton(toolbar, 7, "assets/web/plugins/ReportsManager.UI/invert_checked.svg", TR["Invert checked items"], EventCallback.Factory.Create(this, InvertCheckedItems), ReadOnlyData);

				BuildTemplatesMenu(toolbar, 8);

				AddDivider(toolbar, 9);

				toolbar.OpenComponent<MudTooltip>(10);
				toolbar.AddComponentParameter(11, "Text", TR["Show only checked items"]);
				toolbar.AddComponentParameter(12, "Duration", 0d);
				toolbar.AddComponentParameter(13, "Delay", 0d);
				toolbar.AddAttribute(14, "ChildContent", (RenderFragment)(tooltip =>
				{
					tooltip.OpenComponent<MudToggleIconButton>(0);
					tooltip.AddComponentParameter(1, "Toggled", _showOnlyChecked);
					// The toggle state comes from _showOnlyChecked, and changes go through
					// OnToggledChanged, which refreshes the list.
					tooltip.AddComponentParameter(2, "ToggledChanged", EventCallback.Factory.Create<bool>(this, OnToggledChanged));
					tooltip.AddComponentParameter(3, "Icon", MakeSvgIcon("checked.svg", 20, 20));
					tooltip.AddComponentParameter(4, "ToggledIcon", MakeSvgIcon("checked.svg", 20, 20));
					tooltip.AddComponentParameter(5, "ToggledColor", (Color?)Color.Success);
					tooltip.AddComponentParameter(6, "Style", "width: 40px; height: 40px");
					tooltip.CloseComponent();
				}));
				toolbar.CloseComponent();

				if (ChangeSelectMode)
					BuildSelectModeMenu(toolbar, 15);
			}));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		/// <summary>
		/// Each button sits in its own region, so the sequence the caller passes only orders
		/// buttons within the toolbar.
		/// </summary>
		private static void AddToolbarButton(RenderTreeBuilder builder, int sequence, string icon, string tooltip, EventCallback onClick, bool disabled)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<FastIconButton>(0);
			builder.AddComponentParameter(1, "Icon", icon);
			builder.AddComponentParameter(2, "Disabled", disabled);
			builder.AddComponentParameter(3, "OnClick", onClick);
			builder.AddComponentParameter(4, "Tooltip", tooltip);
			builder.CloseComponent();
			builder.CloseRegion();
		}

		private static void AddDivider(RenderTreeBuilder builder, int sequence)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<MudDivider>(0);
			builder.AddComponentParameter(1, "Class", "flex-shrink-0 flex-grow-0");
			builder.AddComponentParameter(2, "Light", true);
			builder.CloseComponent();
			builder.CloseRegion();
		}

		/// <summary>
		/// One menu item per preset, then the save and edit actions; every item is disabled for
		/// read-only data.
		/// </summary>
		private void BuildTemplatesMenu(RenderTreeBuilder builder, int sequence)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<MudMenu>(0);
			builder.AddComponentParameter(1, "Disabled", ReadOnlyData);
			builder.AddComponentParameter(2, "Size", Size.Medium);
			builder.AddComponentParameter(3, "MaxHeight", (int?)250);
			builder.AddComponentParameter(4, "Dense", true);
			builder.AddAttribute(5, "ActivatorContent", (RenderFragment)(activator =>
			{
				activator.OpenComponent<FastIconButton>(0);
				activator.AddComponentParameter(1, "Disabled", ReadOnlyData);
				activator.AddComponentParameter(2, "Icon", "assets/web/plugins/ReportsManager.UI/arrow_bottom_right.svg");
				activator.AddComponentParameter(3, "Tooltip", TR["Templates"]);
				activator.CloseComponent();
			}));
			builder.AddAttribute(6, "ChildContent", (RenderFragment)(menu =>
			{
				foreach (FastTreePreset template in Presets)
				{
					menu.OpenComponent<MudMenuItem>(0);
					menu.AddComponentParameter(1, "Disabled", ReadOnlyData);
					// A foreach loop variable is fresh on each iteration, so each menu item
					// captures and applies its own preset.
					menu.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnTemplateMenuPick(template)));
					menu.AddComponentParameter(3, "IconColor", Color.Primary);
					menu.AddComponentParameter(4, "Icon", GetTemplateCheckBoxIcon(template));
					menu.AddAttribute(5, "ChildContent", (RenderFragment)(item => item.AddContent(0, template.Name)));
					menu.CloseComponent();
				}

				menu.OpenComponent<MudDivider>(6);
				menu.CloseComponent();

				menu.OpenComponent<MudMenuItem>(7);
				menu.AddComponentParameter(8, "Disabled", ReadOnlyData);
				menu.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnTemplateMenuSave));
				menu.AddAttribute(10, "ChildContent", (RenderFragment)(item => item.AddContent(0, TR["Save current select"])));
				menu.CloseComponent();

				menu.OpenComponent<MudMenuItem>(11);
				menu.AddComponentParameter(12, "Disabled", ReadOnlyData);
				menu.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnTemplateMenuEdit));
				menu.AddAttribute(14, "ChildContent", (RenderFragment)(item => item.AddContent(0, TR["Edit selection templates"])));
				menu.CloseComponent();
			}));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		/// <summary>
		/// Menu with one entry per selection mode; the mode in use is disabled and greyed.
		/// </summary>
		private void BuildSelectModeMenu(RenderTreeBuilder builder, int sequence)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<MudMenu>(0);
			builder.AddComponentParameter(1, "Disabled", ReadOnlyData);
			builder.AddComponentParameter(2, "Size", Size.Medium);
			builder.AddComponentParameter(3, "MaxHeight", (int?)250);
			builder.AddComponentParameter(4, "Dense", true);
			builder.AddAttribute(5, "ActivatorContent", (RenderFragment)(activator =>
			{
				activator.OpenComponent<FastIconButton>(0);
				activator.AddComponentParameter(1, "Width", 24);
				activator.AddComponentParameter(2, "Height", 24);
				activator.AddComponentParameter(3, "Disabled", ReadOnlyData);
				activator.AddComponentParameter(4, "Icon", "assets/web/plugins/ReportsManager.UI/select_type.svg");
				activator.AddComponentParameter(5, "Tooltip", TR["Selection types"]);
				activator.CloseComponent();
			}));
			builder.AddAttribute(6, "ChildContent", (RenderFragment)(menu =>
			{
				// Title and caption are localization keys; the backslash-n sequences in captions
				// become line breaks through GetSelectCaption.
				AddSelectModeItem(menu, 0, CheckSelectMode.Children, "select_children.svg",
					"Select children when selecting parent",
					"When selecting parent all children selected too,\\nwhen selecting all children parent is not selected");
				AddSelectModeItem(menu, 1, CheckSelectMode.None, "select_main.svg",
					"Do not select children when selecting parent",
					"When selecting parent children is not selected");
				AddSelectModeItem(menu, 2, CheckSelectMode.All, "select_all.svg",
					"Select parent when selecting children",
					"When selecting parent all children selected too,\\nwhen selecting all children parent is selected");
			}));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		/// <summary>
		/// The item is disabled for the active mode or for read-only data. Clicking it applies the
		/// mode to the root nodes without refreshing the list.
		/// </summary>
		private void AddSelectModeItem(RenderTreeBuilder builder, int sequence, CheckSelectMode mode, string icon, string titleKey, string captionKey)
		{
			bool disabled = ReadOnlyData || CheckSelectMode == mode;

			builder.OpenRegion(sequence);
			builder.OpenComponent<MudMenuItem>(0);
			builder.AddComponentParameter(1, "Style", GetSelectionStyle(disabled));
			builder.AddComponentParameter(2, "Icon", MakeSvgIcon(icon, 24, 24));
			builder.AddComponentParameter(3, "Disabled", disabled);
			builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetCheckSelectMode(mode)));
			builder.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenElement(0, "p");
				item.AddAttribute(1, "class", GetSelectionTextClass(false, disabled));
				item.AddContent(2, TR[titleKey]);
				item.CloseElement();

				item.OpenElement(3, "p");
				item.AddAttribute(4, "class", GetSelectionTextClass(true, disabled));
				item.AddAttribute(5, "Typo", "Typo.caption");
				item.AddContent(6, GetSelectCaption(TR[captionKey]));
				item.CloseElement();
			}));
			builder.CloseComponent();
			builder.CloseRegion();
		}
	}
}
