/*
 * Locates a module's data section and records, for each data segment, its byte size and the stream
 * offset where its bytes begin, so WebcilReader can visit the segments later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TordeTra.FileRevision.WASM
{
	readonly struct Segment
	{
		public Segment(uint size, long dataOffset)
		{
			Size = size;
			DataOffset = dataOffset;
		}

		public uint Size { get; }
		public long DataOffset { get; }
	}

	class DataSectionReader
	{
		public WASMReader WReader { get; }
		public DataSectionReader(WASMReader wr)
		{
			WReader = wr;
			Segments = new List<Segment>();
			// First throws InvalidOperationException if the module has no data section.
			var header = wr.SectionsList.First(x => x.Type.Equals(SectionType.Data));
			ParseDataSection(header);
		}

		public List<Segment> Segments { get; }
		private void ParseDataSection(SectionHeader h)
		{
			BinaryReader br = WReader.BReader;
			br.BaseStream.Seek(h.DataOffSet, SeekOrigin.Begin);
			uint segment_count = WReader.ReadLeb128();
			for (uint i = 0; i < segment_count; i++)
			{
				uint segmentFlag = WReader.ReadLeb128();
				// Only flag 1 is accepted, the passive form with no memory index or offset
				// expression, so the next LEB128 is directly the byte count.
				if (segmentFlag != 1)
					throw new FormatException("Unsupported data segment flag");

				uint segmentSize = WReader.ReadLeb128();
				Segments.Add(new Segment(segmentSize, WReader.BReader.BaseStream.Position));
				br.BaseStream.Seek(segmentSize, SeekOrigin.Current);
			}
		}
	}
}
