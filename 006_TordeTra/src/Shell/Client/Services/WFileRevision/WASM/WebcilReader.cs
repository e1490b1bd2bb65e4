/*
 * Searches the WebAssembly data segments for the one that starts with the Webcil magic value, then
 * parses that segment's header and section table. The header is read in order as four 16-bit
 * values and then four 32-bit values, all little-endian. After that comes one 16-byte entry per
 * section. Each entry stores the absolute stream offset of its raw data, so revision readers can
 * seek straight to it.
 */
namespace TordeTra.Shell.Client.Services.WFileRevision.WASM;

/// <summary>
/// Declares webcil section.
/// </summary>
internal readonly struct WebcilSectionHeader
{
    public WebcilSectionHeader(
        uint vs, // virutal size
        uint va, // virtual address
        uint rds, // raw data size
        uint rdp, // raw data ptr
        long data_offset // data offset for reader which used in WebcilReader class
    )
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
    /// <summary>
    /// Only the first segment whose first four bytes match the magic is parsed. The magic read
    /// leaves the stream just past those bytes, which is where ParseWebcilSegment expects the
    /// header to begin. If no segment matches, KeyNotFoundException is thrown.
    /// </summary>
    public WebcilReader(WasmDataSectionReader dataSectionReader)
    {
        DSReader = dataSectionReader;
        var br = dataSectionReader.WReader.BReader;
        foreach (var segment in dataSectionReader.Segments)
        {
            br.BaseStream.Seek(segment.DataOffset, SeekOrigin.Begin);
            if (br.ReadUInt32() == WFRJsonParamsNames.WEBCIL_MAGIC)
            {
                ParseWebcilSegment(segment);
                return;
            }
        }
        throw new KeyNotFoundException("Webcil segment not found!");
    }

    public WasmDataSectionReader DSReader { get; } // Webcil layer is linked with DataSection in webassembly files

    public ushort VersionMajor { get; private set; }
    public ushort VersionMinor { get; private set; }
    public ushort CoffSections { get; private set; }
    public uint PECliHeaderRva { get; private set; }
    public uint PECliHeaderSize { get; private set; }
    public uint PEDebugRva { get; private set; }
    public uint PEDebugSize { get; private set; }

    public List<WebcilSectionHeader> WebcilSections { get; private set; } = [];
    private void ParseWebcilSegment(WasmDataSegment v)
    {
        var br = DSReader.WReader.BReader;

        VersionMajor = br.ReadUInt16();
        VersionMinor = br.ReadUInt16();
        CoffSections = br.ReadUInt16();
        // The reserved field is still read so that the reads after it stay aligned.
        br.ReadUInt16(); // reserved0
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
            // The raw data pointer is added to the segment's stream offset to get an absolute
            // position. For example, a segment at offset 5000 with pointer 512 gives 5512.
            WebcilSections.Add(new WebcilSectionHeader(virtualSize, virtualAddress, rawDataSize, rawDataPtr, (v.DataOffset + rawDataPtr)));
        }
    }
}
