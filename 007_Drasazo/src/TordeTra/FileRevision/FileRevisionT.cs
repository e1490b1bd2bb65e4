/*
 * Resolves revision metadata for a binary file. A public entry picks the path, the extension picks
 * the wasm or PE parsing chain, and the result is cached per path string. The wasm chain stacks
 * WASMReader, DataSectionReader, WebcilReader and FRWASMReader on one BinaryReader, and each of
 * them seeks to positions its predecessor located. The PE chain wraps a PEReader in FRPEReader.
 * Either reader then feeds FRInfo, which turns its JSON documents into models. Every public entry
 * throws PlatformNotSupportedException when running in a browser.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Reflection.PortableExecutable;
using TordeTra.FileRevision;
using TordeTra.FileRevision.WASM;
using TordeTra.FileRevision.PE;
using TordeTra.FileRevision.Models;

namespace TordeTra.FileRevision
{
	internal class FileRevisionT
	{
		/// <summary>
		/// Reports the file holding this library's code, which can differ from the running
		/// program's entry file.
		/// </summary>
		public static FRInfo ThisBinaryRevision()
		{
			if(OperatingSystem.IsBrowser())
				throw new PlatformNotSupportedException("Atm browser not supported");

			string path = Assembly.GetExecutingAssembly().Location;
			return BinaryRevision(path);
		}

		public static FRInfo ProgramRevision()
		{
			if (OperatingSystem.IsBrowser())
				throw new PlatformNotSupportedException("Atm browser not supported");

			// GetEntryAssembly returns null when the process was not started from a managed entry
			// point, hence the exception below.
			Assembly? programAssembly = Assembly.GetEntryAssembly();
			if (programAssembly == null)
				throw new NullReferenceException("Can't find program assembly, unmanaged code?");
			else
				return BinaryRevision(programAssembly.Location);
		}

		public static FRInfo BinaryRevision(string fileNameOrPath)
		{
			if (OperatingSystem.IsBrowser())
				throw new PlatformNotSupportedException("Atm browser not supported");

			// The extension test is an ordinal, case-sensitive match, so "app.wasm" takes the wasm
			// path while "app.WASM" or "app.dat" go to the PE reader.
			return Path.GetExtension(fileNameOrPath).Equals(".wasm") ?
				GetFRInfoByPathWasm(fileNameOrPath)
				: GetFRInfoByPathPE(fileNameOrPath);
		}

		private static FRInfo GetFRInfoByPathWasm(string fullFilePath)
		{
			// The key is the path string exactly as passed, so two spellings of one file are read
			// and cached separately. Two threads can both miss here and both read the file; the
			// later store replaces the earlier one.
			if (_frInfoCache.TryGetValue(fullFilePath, out FRInfo? cachedInfo))
			{
				return cachedInfo;
			}
			else
			{
				FRInfo frInfo;
				using (FileStream fs = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read))
				{
					frInfo = ReadFRWasmFromStream(fs);
				}

				_frInfoCache[fullFilePath] = frInfo;
				return frInfo;
			}
		}

		private static FRInfo ReadFRWasmFromStream(Stream st)
		{
			// The readers must be built in this order: each constructor seeks within the same
			// stream and relies on offsets the previous one recorded, and all reading ends before
			// the BinaryReader is disposed.
			using (BinaryReader sr = new BinaryReader(st))
			{
				WASMReader wasmReader = new WASMReader(sr);
				DataSectionReader dataSectionReader = new DataSectionReader(wasmReader);
				WebcilReader webcilReader = new WebcilReader(dataSectionReader);
				FRWASMReader frReader = new FRWASMReader(webcilReader);
				return new FRInfo(frReader);

			}
		}

		private static FRInfo GetFRInfoByPathPE(string fullFilePath)
		{
			if (_frInfoCache.TryGetValue(fullFilePath, out FRInfo? cachedInfo))
			{
				return cachedInfo;
			}
			else
			{
				FRInfo frInfo;
				using (FileStream fs = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read))
				{
					frInfo = ReadFRPEFromStream(fs);
				}

				_frInfoCache[fullFilePath] = frInfo;
				return frInfo;
			}
		}

		private static FRInfo ReadFRPEFromStream(Stream fs)
		{
			// FRPEReader turns both sections into parsed documents inside its constructor, so
			// nothing needs the PEReader after this block disposes it.
			using(PEReader peReader = new PEReader(fs))
			{
				FRPEReader frreader = new FRPEReader(peReader);
				return new FRInfo(frreader);
			}
		}
		/// <summary>
		/// Shared by both chains; the shown code never removes entries, so a file changed after its
		/// first read keeps its first result.
		/// </summary>
		private static readonly ConcurrentDictionary<string, FRInfo> _frInfoCache = new();
	}

	internal static class FRConstants
	{
		/// <summary>
		/// Each is compared with the first four bytes read as a little-endian uint32, at the start
		/// of the module and at the start of the Webcil segment respectively.
		/// </summary>
		public static readonly uint WASM_MAGIC = 0x6d736100;
		public static readonly uint WEBCIL_MAGIC = 0x4c496257;

		//FileInfo
		public static readonly string FI_FILE_DESCRIPTION_JSON_PARAM = "file_description";
		/// <summary>
		/// The file_description key above also serves as the marker FRWASMReader searches for to
		/// classify a section as file info.
		/// </summary>
		public static readonly string FI_FILE_NAME_JSON_PARAM = "file_name";
		public static readonly string FI_NAME_JSON_PARAM = "name";
		public static readonly string FI_FILE_VERSION_JSON_PARAM = "file_version";
		public static readonly string FI_FILE_REVISION_JSON_PARAM = "file_revision";
		public static readonly string FI_FILE_REVISION_DATE_JSON_PARAM = "file_revision_date";
		public static readonly string FI_WHOLE_TREE_REVISION_JSON_PARAM = "whole_tree_revision";

		//ProductInfo
		public static readonly string PI_PRODUCT_VERSION = "product_version";
		/// <summary>
		/// Also the marker FRWASMReader searches for to classify a section as product info.
		/// </summary>
		public static readonly string PI_PRODUCT_DESCRIPTION = "product_description";
		public static readonly string PI_PRODUCT_NAME = "product_name";
		public static readonly string PI_LEGAL_TRADEMARKS = "legal_trademarks";
		public static readonly string PI_LEGAL_COPYRIGHT = "legal_copyright";
		public static readonly string PI_COMPANY_NAME = "company_name";
		public static readonly string PI_COMPANY_SITE = "company_site";
		public static readonly string PI_COMPANY_PHONE = "company_phone";
		public static readonly string PI_COMPANY_EMAIL = "company_email";
		public static readonly string PI_COMPANY_ADDRESS = "company_address";
	}
}
