/*
 * Supplies the all-ones and all-zero GUIDs as fresh values on each access.
 */
namespace TordeTra.Shared.Common
{
    public class DefaultPermissions
    {
        public static Guid Max { get { return Guid.Parse("ffffffff-ffff-ffff-ffff-ffffffffffff"); } }
        public static Guid Nil { get { return Guid.Parse("00000000-0000-0000-0000-000000000000"); } }
    }
}
