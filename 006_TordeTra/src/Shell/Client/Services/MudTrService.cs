using TordeTra.Shared.Blazor.Services;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace TordeTra.Shell.Client.Services
{
	/// <summary>
	/// Supplies MudBlazor text for the two converter error keys, taken from the web/tordetra.tr
	/// translations when the service is constructed. Any other key is returned unchanged, with
	/// ResourceNotFound set to true.
	/// </summary>
	public class MudTrService: MudLocalizer
	{
		private Dictionary<string, string> _localization;
		private ICacheLocalesService _cacheTR;
		
		private ILocalesService TR;

		public MudTrService(ICacheLocalesService cacheTR)
		{
			_cacheTR = cacheTR;
			// The translations are read once here, so the two texts stay as they were at
			// construction.
			TR = cacheTR.GetLocalizationForFile("web/tordetra.tr");
			
			_localization = new Dictionary<string, string>
			{
				{ "Converter_InvalidDateTime", TR["Invalid DateTime"] },
			    { "Converter_InvalidTimeSpan", TR["Invalid TimeSpan"] }
			};
		}
		
		public override LocalizedString this[string key] =>
			_localization.TryGetValue(key, out var value)
				? new LocalizedString(key, value)
				: new LocalizedString(key, key, true); // Возвращаем ключ с ResourceNotFound = true
	}
}
