/*
 * Models file and product revision data and prints it to the console. WFRInfo holds a WFileInfo
 * and a WProductInfo, and each keeps its descriptions in a dictionary keyed by a language string.
 * LogAllInfo reads only the "rus" entry and prints "NULL!" for whichever part is absent.
 * JProductInfo holds the same product fields flat, with JSON names matching the property names.
 */
using System.Text.Json.Serialization;

namespace TordeTra.Shared.Models
{
	public class WFRInfo
	{
		public WFileInfo FInfo { get; set; }
		public WProductInfo PInfo { get; set; }

		/// <summary>
		/// Prints FInfo, then PInfo, then the ProductVersion; each part is guarded separately, so
		/// one null part does not stop the other from printing.
		/// </summary>
		public void LogAllInfo()
		{
			Console.WriteLine("File Revisions data.");
			Console.WriteLine($"  FileInfo:");
			if (FInfo != null)
			{
				// When FInfo is set, its dictionary must contain "rus"; otherwise the indexer
				// throws KeyNotFoundException.
				Console.WriteLine($"\tFileDescription: {FInfo.FileDescription["rus"]}");
				Console.WriteLine($"    FileVersion: {FInfo.FileVersion}");
				Console.WriteLine($"\tFileRevision: {FInfo.FileRevision}");
				Console.WriteLine($"\tFileRevisionDate: {FInfo.FileRevisionDate}");
				Console.WriteLine($"    WholeTreeRevision: {FInfo.WholeTreeRevision}");
			}
			else
				Console.WriteLine("NULL!");
			Console.WriteLine();

			Console.WriteLine($"  PInfo:");
			if (PInfo != null)
			{
				Console.WriteLine($"\tProductDescription:");
				// GetValueOrDefault returns null for a missing "rus" key, which the following
				// check turns into a "NULL!" line instead of an exception.
				WProductDescription pd = PInfo.ProductDescription.GetValueOrDefault("rus");
				if (pd != null)
				{
					Console.WriteLine($"\t  ProductName: {pd.ProductName}");
					Console.WriteLine($"\t  CompanyName: {pd.CompanyName}");
					Console.WriteLine($"\t  CompanyAddress: {pd.CompanyAddress}");
					Console.WriteLine($"\t  CompanyEmail: {pd.CompanyEmail}");
					Console.WriteLine($"\t  CompanyPhone: {pd.CompanyPhone}");
					Console.WriteLine($"\t  CompanySite: {pd.CompanySite}");
					Console.WriteLine($"\t  LegalCopyright: {pd.LegalCopyright}");
					Console.WriteLine($"\t  LegalTrademarks: {pd.LegalTrademarks}");
				}
				else
					Console.WriteLine("NULL!");

				Console.WriteLine($"\tProductVersion: {PInfo.ProductVersion}");
			}
			else
				Console.WriteLine("NULL!");
		} // LogAllInfo
	} // class WFRInfo

	public class WFileInfo
	{
		public string FileVersion { get; set; }
		public string FileRevision { get; set; }
		public string FileRevisionDate { get; set; }
		public string WholeTreeRevision { get; set; }

		/// <summary>
		/// Starts empty, so lookups go through the dictionary rather than a null reference unless
		/// the property is replaced with null.
		/// </summary>
		public Dictionary<string, WFileDescription> FileDescription { get; set; } = new();
	} // class WFileInfo

	public class WProductInfo
	{
		public string ProductVersion { get; set; }
		/// <summary>
		/// Keyed like FileDescription; LogAllInfo reads only the "rus" entry.
		/// </summary>
		public Dictionary<string, WProductDescription> ProductDescription { get; set; } = new();
	} // class WProductInfo

	public class WProductDescription
	{
		public string ProductName { get; set; }
		public string LegalTrademarks { get; set; }
		public string LegalCopyright { get; set; }
		public string CompanyName { get; set; }
		public string CompanySite { get; set; }
		public string CompanyPhone { get; set; }
		public string CompanyEmail { get; set; }
		public string CompanyAddress { get; set; }
	} // class WProductDescription

	public class WFileDescription
	{
		public string FileName { get; set; }
		public string Name { get; set; }
	} // class WFileDescription

	/// <summary>
	/// Flat form of the product data, where each JSON key equals its property name, unlike the
	/// per-language dictionary in WProductInfo.
	/// </summary>
	public class JProductInfo
	{
		[JsonPropertyName("ProductVersion")]
		public string ProductVersion { get; set; }

		[JsonPropertyName("ProductName")]
		public string ProductName { get; set; }
		[JsonPropertyName("LegalTrademarks")]
		public string LegalTrademarks { get; set; }
		[JsonPropertyName("LegalCopyright")]
		public string LegalCopyright { get; set; }
		[JsonPropertyName("CompanyName")]
		public string CompanyName { get; set; }
		[JsonPropertyName("CompanySite")]
		public string CompanySite { get; set; }
		[JsonPropertyName("CompanyPhone")]
		public string CompanyPhone { get; set; }
		[JsonPropertyName("CompanyEmail")]
		public string CompanyEmail { get; set; }
		[JsonPropertyName("CompanyAddress")]
		public string CompanyAddress { get; set; }
	} // class JProductInfo
} // namespace TordeTra.Shared.Models
