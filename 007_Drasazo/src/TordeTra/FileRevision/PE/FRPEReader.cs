/*
 * Pulls the file-info and product-info JSON from two named sections of a PE image and parses each
 * into a JsonDocument. A section that is absent or empty leaves its document null.
 */
using System;
using System.Text;
using System.Reflection.PortableExecutable;
using System.Linq;
using System.Text.Json;

namespace TordeTra.FileRevision.PE
{
	//Чтение PE файла
	internal class FRPEReader : FileRevisionReader
	{
		public FRPEReader(PEReader pr)
		{
			PEMemoryBlock fileBlock = pr.GetSectionData(".f_info");
			var fileContenImmArr = fileBlock.GetContent();
			if (!fileContenImmArr.IsEmpty)
			{
				// Raw section data is zero-padded, so NUL characters are stripped before parsing;
				// invalid JSON throws from Parse.
				string jsonFileInfo = Encoding.UTF8.GetString(fileContenImmArr.ToArray()).Replace("\0", "");
				FileInfoDoc = JsonDocument.Parse(jsonFileInfo);
			}

			PEMemoryBlock productBlock = pr.GetSectionData(".p_info");
			var ProductContenImmArr = productBlock.GetContent();
			if (!ProductContenImmArr.IsEmpty)
			{
				string jsonProductInfo = Encoding.UTF8.GetString(ProductContenImmArr.ToArray()).Replace("\0", "");
				ProductInfoDoc = JsonDocument.Parse(jsonProductInfo);
			}
		}
	}
}
