using TordeTra.Shell.Client.Services.WFileRevision;

namespace TordeTra.Shell.Client.Services.WFileRevision.WASM;

// Describes wasm sections(depicted in the link below)
internal enum WasmSectionType : byte
{
    /// <summary>
    /// Each value equals the section id byte that opens a section in the binary.
    /// </summary>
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

// Declares parsed section header
internal readonly struct WasmSectionHeader(WasmSectionType t, uint size, long dos)
{
    public WasmSectionType Type { get; } = t;
    public uint Size { get; } = size;
    public long DataOffSet { get; } = dos;
}

/// <summary>
/// WasmReader is used for low-level representation of webassemly files
/// described in https://www.w3.org/TR/wasm-core-1/#binary-format
/// It parses sections and fills it for further use
/// </summary>
internal class WasmReader
{
    public BinaryReader BReader { get; }

    // It's recommended to store sections for future refernece(however)
    public List<WasmSectionHeader> SectionsList { get; }

    private uint _version; // Version does not used in revision reading, however it's stored in original file

    /// <summary>
    /// The stream must be positioned at the start of the file, seekable and of known Length,
    /// because every section header is read up front.
    /// </summary>
    public WasmReader(BinaryReader sr)
    {
        BReader = sr;
        SectionsList = [];
        ReadHeader();
        FillSections();
    }

    public void ReadHeader()
    {
        // The first four bytes must match the magic, or FormatException is thrown. The version
        // follows.
        if (this.BReader.ReadUInt32() != WFRJsonParamsNames.WASM_MAGIC)
        {
            throw new FormatException("Bad wasm magic!");
        }

        _version = BReader.ReadUInt32();
    }

    private WasmSectionHeader ReadSectionHeader()
    {
        var t = (WasmSectionType)BReader.ReadByte();
        var size = ReadLeb128();
        // DataOffSet is the position after the id and the size, so it marks where the section
        // contents begin.
        return new WasmSectionHeader(t, size, BReader.BaseStream.Position);
    }

    public void FillSections()
    {
        // Contents are skipped by their size. A truncated file ends in EndOfStreamException.
        while (this.BReader.BaseStream.Position < this.BReader.BaseStream.Length)
        {
            var s = ReadSectionHeader();
            SectionsList.Add(s);
            this.BReader.BaseStream.Seek(s.Size, SeekOrigin.Current);
        }
    }

    /// <summary>
    /// Leb128 is binary reading format that is used in Webassembly.
    /// </summary>
    /// <remarks>
    /// Leb128 read format depicted here: https://www.w3.org/TR/wasm-core-1/#binary-int
    /// </remarks>
    /// <returns>uint value</returns>
    public uint ReadLeb128()
    {
        // Unsigned LEB128 puts 7 bits in each byte, low group first, and a set high bit means
        // another byte follows. For example, bytes E5 8E 26 give 101 + 14·128 + 38·16384 = 624485.
        uint result = 0;uint shift = 0;byte b;
        do
        {
            b = this.BReader.ReadByte();
            result |= (uint)((b & 0x7F) << (int)shift);
            shift += 7;
        }
        while ((b & 0x80) != 0);
        return result;
    }
}
