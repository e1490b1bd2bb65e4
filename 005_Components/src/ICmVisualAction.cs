/*
 * Declares a native visual action with a name, an icon path, a command number and shortcuts, each
 * read with an out error code, plus an Iid method that returns the interface Guid from its
 * attribute.
 */
using System;
using System.Runtime.InteropServices;

using Drasazo;
using Components.Interop;

namespace Components
{
    [Guid("20F29F4A-4AFF-3F96-A291-EEEA2C25D135")]
    public interface ICmVisualAction : Drasazo.IBase
    {
        StringMarshal Name(out Errc ec);
        StringMarshal IconPath(out Errc ec);
        int Command(out Errc ec);
        HotKeys Shortcuts(out Errc ec);

        public static Guid Iid()
        {
            var guidAttr = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(ICmVisualAction), typeof(GuidAttribute));
            return (guidAttr != null) ? Guid.Parse(guidAttr.Value) : Guid.Empty;
        }
    }
}
