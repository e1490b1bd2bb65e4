/*
 * Code-behind for a Blazor multi-select checklist: the user ticks entries from Items, and the
 * component adds or removes them in SelectedItems in place. Every toggle goes through
 * OnCheckChanged, which then raises SelectedItemsChanged. Validate reports an empty selection with
 * a localized message.
 */
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Shared.Blazor.Services;
using Connections.Models;
using FastReport;
using FastReport.Data;
using FastReport.Export.PdfSimple;
using FastReport.Web;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Connections;

public partial class ComboBox
{
	[Parameter] public string Title { get; set; }
	[Parameter] public bool Disabled { get; set; }
	[Parameter] public EventCallback<List<ItemType>> SelectedItemsChanged { get; set; }
	[Parameter] public List<ItemType> Items { get; set; } = new();
	[Parameter] public List<ItemType> SelectedItems { get; set; } = new();
	[Inject] ICacheLocalesService CacheTR { get; set; }
	/// <summary>
	/// Starts as a plain LocalesService so TR is non-null until OnInitializedAsync swaps in the
	/// cached localization.
	/// </summary>
	ILocalesService TR = new LocalesService();
	bool _hasValidationError { get; set; } = false;

	protected override async Task OnInitializedAsync()
	{
		TR = await CacheTR.GetLocalizationForFileAsync("web/plugins/ReportsManager.UI.dll.tr");
	}
	private bool IsChecked(ItemType item)
	{
		return SelectedItems.Contains(item);
	}
	public async Task CheckAllItems(bool check, bool defaultingSelectedTemplate = false)
	{
		// Each item is toggled separately, so three items raise SelectedItemsChanged three times.
		foreach (var item in Items)
			await OnCheckChanged(item, check);
	}

	public string Validate()
	{
		// Returns null when valid; the flag marks the error state.
		if (SelectedItems.Count == 0)
		{
			_hasValidationError = true;
			return TR["Select at least one item"];
		}
		else
		{
			_hasValidationError = false;
			return null;
		}

	}

	private async Task OnCheckChanged(ItemType item, bool value)
	{
		// Any toggle clears a previous validation error.
		_hasValidationError = false;
		// The Contains checks keep SelectedItems free of duplicates.
		if (value && !SelectedItems.Contains(item))
		{
			SelectedItems.Add(item);
		}
		else if (!value && SelectedItems.Contains(item))
		{
			SelectedItems.Remove(item);
		}

		// Raised even when nothing changed.
		await SelectedItemsChanged.InvokeAsync(SelectedItems);
	}
}
