/*
 * Holds the two parsed JSON documents a binary reader fills for FRInfo.
 */
using System.Text.Json;

namespace TordeTra.FileRevision
{
	internal abstract class FileRevisionReader
	{
		public JsonDocument? FileInfoDoc { get; protected set; }
		public JsonDocument? ProductInfoDoc { get; protected set; }
	}
}
