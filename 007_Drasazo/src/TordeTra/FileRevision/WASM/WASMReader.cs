/*
 * Reads a WebAssembly binary's header and the header of every section. It keeps each section's id,
 * payload size and payload offset, and skips the payload itself. ReadLeb128 decodes the unsigned
 * LEB128 integers used for sizes and counts, and DataSectionReader also calls it on the shared
 * BinaryReader.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TordeTra.FileRevision.WASM
{
	enum SectionType
	{
		Custom = 0,
		Type = 1,
		Import = 2,
		Function = 3,
		Table = 4,
		Memory = 5,
		Global = 6,
		Export = 7,
		Start = 8,
		Element = 9,
		Code = 10,
		Data = 11,
		DataCount = 12
	}

	readonly struct SectionHeader
	{
		public SectionHeader(SectionType t, uint size, long dos)
		{
			Type = t;
			Size = size;
			DataOffSet = dos;
		}

		public SectionType Type { get; }
		public uint Size { get; }
		public long DataOffSet { get; }
	}

	class WASMReader
	{
		public WASMReader(BinaryReader sr)
		{
			BReader = sr;
			SectionsList = new List<SectionHeader>();
			ReadHeader();
			FillSections();
		}

		public BinaryReader BReader { get; }
		public List<SectionHeader> SectionsList { get; }
		private uint _version;

		public void ReadHeader()
		{
			uint magic = BReader.ReadUInt32();
			// The magic is read as a little-endian uint32; any mismatch throws before the version
			// and section headers are read.
			if (magic != FRConstants.WASM_MAGIC)
				throw new FormatException("Bad wasm magic!");
			_version = BReader.ReadUInt32();
		}

		private SectionHeader ReadSectionHeader()
		{
			byte rawSectionType = BReader.ReadByte();
			uint secLen = ReadLeb128();
			return new SectionHeader((SectionType)rawSectionType, secLen, (BReader.BaseStream.Position));
		}

		public void FillSections()
		{
			while (BReader.BaseStream.Position < BReader.BaseStream.Length)
			{
				SectionHeader sectionHeader = ReadSectionHeader();
				SectionsList.Add(sectionHeader);
				BReader.BaseStream.Seek(sectionHeader.Size, SeekOrigin.Current);
			}
		}

		public uint ReadLeb128()
		{
			uint value = 0;
			int shift = 0;
			byte b;

			do
			{
				b = BReader.ReadByte();
				// Seven bits per byte, lowest group first, until a byte without the high bit: E5
				// 8E 26 gives 0x65 + (0x0E << 7) + (0x26 << 14) = 624485.
				value |= (uint)(b & 0x7F) << shift;
				shift += 7;
			} while ((b & 0x80) != 0);

			return value;
		}
	}
}
