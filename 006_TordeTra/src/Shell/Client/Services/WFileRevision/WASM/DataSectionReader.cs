/*
 * Finds the WebAssembly data section that WasmReader indexed and records the size and stream
 * offset of each data segment without reading the segment bytes. Later readers seek to these
 * offsets to inspect segment contents.
 */
using System.Linq;
namespace TordeTra.Shell.Client.Services.WFileRevision.WASM;

internal readonly struct WasmDataSegment
{
    public WasmDataSegment(uint size, long dataOffset)
    {
        Size = size;
        DataOffset = dataOffset;
    }

    public uint Size { get; }
    public long DataOffset { get; }
}

internal class WasmDataSectionReader
{
    public WasmReader WReader { get; }
    public WasmDataSectionReader(WasmReader wr)
    {
        WReader = wr;
        Segments = new List<WasmDataSegment>();
        // First throws if the module has no data section.
        var dataSection = wr.SectionsList.First(x => x.Type.Equals(WasmSectionType.Data));
        ParseDataSection(dataSection);
    }

    public List<WasmDataSegment> Segments { get; }

    private void ParseDataSection(WasmSectionHeader wsh)
    {
        var br = this.WReader.BReader;
        br.BaseStream.Seek(wsh.DataOffSet, SeekOrigin.Begin);
        uint segcount = WReader.ReadLeb128();

        for (uint i = 0; i < segcount; i++)
        {
            // The segment count, flags and sizes are LEB128 values. Only segments whose flag reads
            // 1 are accepted, and any other flag stops parsing with a FormatException.
            if (WReader.ReadLeb128() != 1)
            {
                throw new FormatException("Unsupported data segment flag");
            }
            uint size = WReader.ReadLeb128();
            // The offset is taken after the size field, so it points at the first data byte. The
            // stream then skips size bytes to reach the next segment.
            Segments.Add(new WasmDataSegment(size, WReader.BReader.BaseStream.Position));
            br.BaseStream.Seek(size, SeekOrigin.Current);
        }
    }
}
