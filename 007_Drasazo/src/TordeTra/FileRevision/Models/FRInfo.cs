/*
 * Turns the file-info and product-info JSON documents from a FileRevisionReader into plain models
 * and can print them to the console. The constructor parses file info first, then product info.
 * Each parser reads known keys from the root and walks a description array whose objects map a key
 * such as "rus" to a details object. It disposes its document when done. A null document or a
 * JsonException leaves the matching property null, which LogAllInfo reports as "NULL!". The four
 * model classes are property bags whose strings stay null for absent JSON keys.
 */
using TordeTra.FileRevision.Models;
using System;
using System.Collections.Generic;
using System.Text.Json;
namespace TordeTra.FileRevision.Models
{
	internal class FRInfo
	{
		/// <summary>
		/// Both parsers dispose the documents they receive, so the reader's FileInfoDoc and
		/// ProductInfoDoc must not be used after this constructor returns.
		/// </summary>
		public FRInfo(FileRevisionReader frr)
		{
			ParseFileInfoNode(frr.FileInfoDoc);
			ParseProductInfoNode(frr.ProductInfoDoc);
		}

		/// <summary>
		/// Null when there was no file-info document or parsing ended in a JsonException; it is
		/// assigned only after the whole document is read, never half-filled.
		/// </summary>
		public FileInfo FInfo { get; protected set; }
		public ProductInfo PInfo { get; protected set; }

		private void ParseFileInfoNode(JsonDocument? fiDoc)
		{
			if (fiDoc == null) return;
			try
			{
				FileInfo fInfo = new FileInfo();
				// Expected shape, for example
				// {"file_version":"1.2","file_description":[{"rus":{"file_name":"a.dll","name":"A"}}]},
				// which yields FileVersion "1.2" and one FileDescription under the key "rus".
				var root = fiDoc.RootElement;

				if (root.TryGetProperty(FRConstants.FI_FILE_VERSION_JSON_PARAM, out var current))
					fInfo.FileVersion = current.GetString();

				if (root.TryGetProperty(FRConstants.FI_FILE_REVISION_JSON_PARAM, out current))
					fInfo.FileRevision = current.GetString();

				if (root.TryGetProperty(FRConstants.FI_FILE_REVISION_DATE_JSON_PARAM, out current))
					fInfo.FileRevisionDate = current.GetString();

				if (root.TryGetProperty(FRConstants.FI_WHOLE_TREE_REVISION_JSON_PARAM, out current))
					fInfo.WholeTreeRevision = current.GetString();

				// Every property of every array element becomes one dictionary entry keyed by the
				// property name. A name repeated across elements makes Dictionary.Add throw
				// ArgumentException, which the catch below does not handle.
				if (root.TryGetProperty(FRConstants.FI_FILE_DESCRIPTION_JSON_PARAM, out var fDesc))
				{
					//Array
					foreach (var fDescIter in fDesc.EnumerateArray())
					{
						//Object
						foreach (var property in fDescIter.EnumerateObject())
						{
							FileDescription description = new FileDescription();
							if (property.Value.TryGetProperty(FRConstants.FI_FILE_NAME_JSON_PARAM, out current))
								description.FileName = current.GetString();

							if (property.Value.TryGetProperty(FRConstants.FI_NAME_JSON_PARAM, out current))
								description.Name = current.GetString();

							fInfo.FileDescription.Add(property.Name, description);
						}
					}
				}
				FInfo = fInfo;
				return;
			}
			catch (JsonException)
			{
				return;
			}
			finally
			{
				// Runs on both the success path and the JsonException path, returning the pooled
				// buffers JsonDocument rents.
				fiDoc.Dispose();
			}
		}

		private void ParseProductInfoNode(JsonDocument? piDoc)
		{
			if (piDoc == null) return;
			try
			{
				ProductInfo pInfo = new ProductInfo();
				var root = piDoc.RootElement;

				if (root.TryGetProperty(FRConstants.PI_PRODUCT_VERSION, out var current))
					pInfo.ProductVersion = current.GetString();

				// Same layout as file_description: an array of objects, each mapping a key to the
				// company and legal fields, with the same duplicate-key behaviour of Add.
				if (root.TryGetProperty(FRConstants.PI_PRODUCT_DESCRIPTION, out var pDesc))
				{
					//Array
					foreach (var pDescIter in pDesc.EnumerateArray())
					{
						//Object
						foreach (var property in pDescIter.EnumerateObject())
						{
							ProductDescription pInfoDesc = new ProductDescription();
							if (property.Value.TryGetProperty(FRConstants.PI_PRODUCT_NAME, out current))
								pInfoDesc.ProductName = current.GetString();

							if (property.Value.TryGetProperty(FRConstants.PI_LEGAL_TRADEMARKS, out current))
								pInfoDesc.LegalTrademarks = current.GetString();

							if (property.Value.TryGetProperty(FRConstants.PI_LEGAL_COPYRIGHT, out current))
								pInfoDesc.LegalCopyright = current.GetString();

							if (property.Value.TryGetProperty(FRConstants.PI_COMPANY_NAME, out current))
								pInfoDesc.CompanyName = current.GetString();

							if (property.Value.TryGetProperty(FRConstants.PI_COMPANY_SITE, out current))
								pInfoDesc.CompanySite = current.GetString();

							if (property.Value.TryGetProperty(FRConstants.PI_COMPANY_PHONE, out current))
								pInfoDesc.CompanyPhone = current.GetString();

							if (property.Value.TryGetProperty(FRConstants.PI_COMPANY_EMAIL, out current))
								pInfoDesc.CompanyEmail = current.GetString();

							if (property.Value.TryGetProperty(FRConstants.PI_COMPANY_ADDRESS, out current))
								pInfoDesc.CompanyAddress = current.GetString();

							pInfo.ProductDescription.Add(property.Name, pInfoDesc);
						}
					}
				}
				PInfo = pInfo;
				return;
			}
			catch (JsonException)
			{
				return;
			}
			finally
			{
				piDoc.Dispose();
			}
		}

		/// <summary>
		/// Prints only the "rus" entries of the two description dictionaries. Other keys are
		/// ignored, and a missing "rus" entry prints "NULL!".
		/// </summary>
		public void LogAllInfo()
		{
			Console.WriteLine("File Revisions data.");
			Console.WriteLine("  FileInfo:");
			if (FInfo != null)
			{
				Console.WriteLine("\tFileDescription:");
				var fDesc = FInfo.FileDescription.GetValueOrDefault("rus");
				if (fDesc != null)
				{
					Console.WriteLine("\tFileName: " + fDesc.FileName);
					Console.WriteLine("\tName: " + fDesc.Name);
				}
				else
				{
					Console.WriteLine("NULL!");
				}
				Console.WriteLine("    FileVersion: " + FInfo.FileVersion);

				Console.WriteLine("\tFileRevision: " + FInfo.FileRevision);
				Console.WriteLine("\tFileRevisionDate: " + FInfo.FileRevisionDate);
				Console.WriteLine("    WholeTreeRevision: " + FInfo.WholeTreeRevision);

			}
			else
			{
				Console.WriteLine("NULL!");
			}
			Console.WriteLine();
			Console.WriteLine("  PInfo:");
			if (PInfo != null)
			{
				Console.WriteLine("\tProductDescription:");
				var pDesc = PInfo.ProductDescription.GetValueOrDefault("rus");
				if (pDesc != null)
				{
					Console.WriteLine("\t  ProductName: " + pDesc.ProductName);
					Console.WriteLine("\t  CompanyName: " + pDesc.CompanyName);
					Console.WriteLine("\t  CompanyAddress: " + pDesc.CompanyAddress);
					Console.WriteLine("\t  CompanyEmail: " + pDesc.CompanyEmail);
					Console.WriteLine("\t  CompanyPhone: " + pDesc.CompanyPhone);
					Console.WriteLine("\t  CompanySite: " + pDesc.CompanySite);
					Console.WriteLine("\t  LegalCopyright: " + pDesc.LegalCopyright);
					Console.WriteLine("\t  LegalTrademarks: " + pDesc.LegalTrademarks);
				}
				else
				{
					Console.WriteLine("NULL!");
				}

				Console.WriteLine("\tProductVersion: " + PInfo.ProductVersion);

			}
			else
			{
				Console.WriteLine("NULL!");
			}
		}
	}

	/// <summary>
	/// Within this namespace this model is what FileInfo means, since this file does not import
	/// System.IO.
	/// </summary>
	class FileInfo
	{
		/// <summary>
		/// Keyed by the property names found inside the file_description array elements, such as
		/// "rus".
		/// </summary>
		public Dictionary<string, FileDescription> FileDescription { get; set; } = new();
		public string FileVersion { get; set; }
		public string FileRevision { get; set; }
		public string FileRevisionDate { get; set; }
		public string WholeTreeRevision { get; set; }
	}

	class ProductInfo
	{
		/// <summary>
		/// Keyed the same way, by the property names inside the product_description array elements.
		/// </summary>
		public Dictionary<string, ProductDescription> ProductDescription { get; set; } = new();
		public string ProductVersion { get; set; }
	}

	class ProductDescription
	{
		public string ProductName { get; set; }
		public string LegalTrademarks { get; set; }
		public string LegalCopyright { get; set; }
		public string CompanyName { get; set; }
		public string CompanySite { get; set; }
		public string CompanyPhone { get; set; }
		public string CompanyEmail { get; set; }
		public string CompanyAddress { get; set; }
	}

	class FileDescription
	{
		public string FileName { get; set; }
		public string Name { get; set; }
	}
}
