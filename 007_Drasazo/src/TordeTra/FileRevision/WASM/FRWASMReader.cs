/*
 * Finds the Webcil image stored in a wasm data segment, reads its header and section table, then
 * scans small sections for the two revision JSON documents. WebcilReader checks the first four
 * bytes of each segment for the Webcil magic and parses only the first match, throwing
 * KeyNotFoundException if none has it. FRWASMReader then treats every section of at most 1024 raw
 * bytes as candidate JSON. It stops once both documents are set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace TordeTra.FileRevision.WASM
{
	readonly struct WebcilSection
	{
		public WebcilSection(uint vs, uint va, uint rds, uint rdp, long data_offset)
		{
			STVirtualSize = vs;
			STVirtualAddress = va;
			STRawDataSize = rds;
			STRawDataPtr = rdp;
			DataOffset = data_offset;
		}

		public uint STVirtualSize { get; }
		public uint STVirtualAddress { get; }
		public uint STRawDataSize { get; }
		public uint STRawDataPtr { get; }
		public long DataOffset { get; }
	}

	internal class WebcilReader
	{
		public WebcilReader(DataSectionReader dataSectionReader)
		{
			WebcilSections = new List<WebcilSection> ();
			DSReader = dataSectionReader;
			

			BinaryReader br = dataSectionReader.WReader.BReader;
			foreach(Segment segment in  dataSectionReader.Segments)
			{
				br.BaseStream.Seek(segment.DataOffset, SeekOrigin.Begin);
				// Reading the magic leaves the stream just past it, which is where
				// ParseWebcilSegment expects the version fields to begin.
				uint header = br.ReadUInt32();
				if(header == FRConstants.WEBCIL_MAGIC)
				{
					ParseWebcilSegment(segment);
					return;
				}
			}
			throw new KeyNotFoundException("Webcil segment not found!");
		}
		public DataSectionReader DSReader { get; }

		public ushort VersionMajor { get; private set; }
		public ushort VersionMinor { get; private set; }
		public ushort CoffSections { get; private set; }

		public uint PECliHeaderRva { get; private set; }
		public uint PECliHeaderSize { get; private set; }
		public uint PEDebugRva { get; private set; }
		public uint PEDebugSize { get; private set; }
		public List<WebcilSection> WebcilSections { get; private set; }

		private void ParseWebcilSegment(Segment segment)
		{
			BinaryReader br = DSReader.WReader.BReader;
			VersionMajor = br.ReadUInt16();
			VersionMinor = br.ReadUInt16();
			CoffSections = br.ReadUInt16();
			// Reserved field, read only to advance the stream.
			br.ReadUInt16();
			PECliHeaderRva = br.ReadUInt32();
			PECliHeaderSize = br.ReadUInt32();
			PEDebugRva = br.ReadUInt32();
			PEDebugSize = br.ReadUInt32();

			for (ushort i = 0; i < CoffSections; i++)
			{
				uint virtualSize = br.ReadUInt32();
				uint virtualAddress = br.ReadUInt32();
				uint rawDataSize = br.ReadUInt32();
				uint rawDataPtr = br.ReadUInt32();
				// The raw data pointer is relative to the start of the Webcil image, so it is
				// rebased onto the segment's file offset: a segment at 0x400 with pointer 0x200
				// gives 0x600.
				WebcilSections.Add(new WebcilSection(virtualSize,virtualAddress, rawDataSize,rawDataPtr, (segment.DataOffset + rawDataPtr)));
			}
		}

	}

	// Ридер файлов типа wasm
	internal class FRWASMReader : FileRevisionReader
	{
		private WebcilReader _webcilReader;

		public FRWASMReader(WebcilReader wcr)
		{
			_webcilReader = wcr;
			BinaryReader br = wcr.DSReader.WReader.BReader;

			foreach (WebcilSection webcilSection in wcr.WebcilSections)
			{
				//ищем json в секциях <= 1Kb каждая
				if (webcilSection.STRawDataSize <= 1024)
				{
					//webcilSection.DataOffset уже является позицией относительно начала файла
					br.BaseStream.Seek(webcilSection.DataOffset, SeekOrigin.Begin);
					byte[] buf = new byte[webcilSection.STRawDataSize];
					br.BaseStream.Read(buf);
					string potentialJson = Encoding.UTF8.GetString(buf).Replace("\0", "");
					// A section counts only if the NUL-stripped text starts with '{', ends with
					// '}' and TryParse accepts it. The loop ends early only once both documents
					// exist; otherwise it tries every small section.
					if (potentialJson.StartsWith('{') && potentialJson.EndsWith('}')
						&& TryParse(potentialJson)
						&& FileInfoDoc != null && ProductInfoDoc != null)
					{
						return;
					}
				}
			}
		}

		private bool TryParse(string json)
		{
			try
			{
				// The file_description marker is tested first, so text containing both markers is
				// stored as file info, and a later matching section replaces an earlier document.
				// Parse failures are printed and reported as false.
				if (json.Contains(FRConstants.FI_FILE_DESCRIPTION_JSON_PARAM))
				{
					FileInfoDoc = JsonDocument.Parse(json);
					return true;
				}
				else if (json.Contains(FRConstants.PI_PRODUCT_DESCRIPTION))
				{
					ProductInfoDoc = JsonDocument.Parse(json);
					return true;
				}
			}
			catch (JsonException jEx)
			{
				Console.WriteLine(jEx.Message);
			}
			catch(ArgumentNullException argEx)
			{
				Console.WriteLine(argEx.Message);
			}
			return false;
		}
	}
}
