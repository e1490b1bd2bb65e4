/*
 * Describes a font by family, point size and file name.
 */
namespace TordeTra.Shared.Models.SystemInfo
{
	public class FontInfo
	{
		public string Family { get; set; } = string.Empty;
		/// <summary>
		/// NaN marks an unknown size; test it with float.IsNaN, since NaN never compares equal.
		/// </summary>
		public float SizePT { get; set; } = float.NaN;
		public string FileName { get; set; } = string.Empty;
	} // class FontInfo
} // namespace TordeTra.Shared.Models.SystemInfo
