using System.Text.Json;

namespace TordeTra.Shell.Client.Services.WFileRevision;

/// <summary>
/// Provides base logic for reading some file's revision.
/// Assumes that there could be <c>.f_info</c> and <c>.p_info</c> sections in file/object.
/// </summary>
internal abstract class FileRevisionReader
{
    /// <summary>
    /// Represents json doc which contains file_info section
    /// </summary>
    public JsonDocument? FileInfoDoc { get; protected set; }
    /// <summary>
    /// Represents json doc which contains product_info section
    /// This is not the standard product_info but a custom one
    /// </summary>
    public JsonDocument? ProductInfoDoc { get; protected set; }
}
