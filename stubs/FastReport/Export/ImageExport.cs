// Plain stand-in for the report engine (FastReport), not the engine itself: only the members this
// project's code calls. The PNG is a plain greyscale picture of the selected pages: the text is not
// drawn as letters, each character cell that holds one is a grey block, so the layout shows.
using System.Buffers.Binary;
using System.IO.Compression;
using System.Text;

namespace FastReport.Export.Image
{
    public enum ImageExportFormat { Png }

    public class ImageExport : ExportBase
    {
        private const int CellWidth = 6, LineHeight = 12, Margin = 20;

        public ImageExportFormat ImageFormat { get; set; }

        internal override void Write(PreparedData data, string fileName)
        {
            var lines = SelectedPages(data).SelectMany(p => p.Concat(Enumerable.Repeat("", PreparedData.LinesPerPage - p.Count))).ToList();
            int width = PreparedData.LineWidth * CellWidth + 2 * Margin, height = lines.Count * LineHeight + 2 * Margin;
            var raw = new byte[height * (width + 1)];   // each row: filter byte 0, then grey pixels
            Array.Fill(raw, (byte)255);
            for (int y = 0; y < height; y++)
                raw[y * (width + 1)] = 0;
            for (int l = 0; l < lines.Count; l++)
                for (int c = 0; c < lines[l].Length; c++)
                    if (!char.IsWhiteSpace(lines[l][c]))
                        for (int y = 2; y < LineHeight - 2; y++)
                            Array.Fill(raw, (byte)96, (Margin + l * LineHeight + y) * (width + 1) + 1 + Margin + c * CellWidth, CellWidth - 1);

            using var file = File.Create(fileName);
            file.Write([0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A]);
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;   // bit depth; colour type 0 (grey), deflate, no filter, no interlace
            WriteChunk(file, "IHDR", header);
            using (var packed = new MemoryStream())
            {
                using (var zlib = new ZLibStream(packed, CompressionLevel.Optimal))
                    zlib.Write(raw);
                WriteChunk(file, "IDAT", packed.ToArray());
            }
            WriteChunk(file, "IEND", []);
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            stream.Write(number);
            stream.Write(typed);
            uint crc = 0xFFFFFFFF;
            foreach (var b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            stream.Write(number);
        }
    }
}
