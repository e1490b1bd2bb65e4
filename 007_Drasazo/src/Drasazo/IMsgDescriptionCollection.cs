/*
 * Lets C# foreach walk a native collection of message descriptions: both GetEnumerator forms route
 * to CreateEnumerator, and Iid reads this interface's id from its Guid attribute.
 */
using Drasazo.Interop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Drasazo
{
    [Guid("5E2892CE-F886-3D65-A492-EC04854DAF64")]
    public interface IMsgDescriptionCollection : IBase, IEnumerable<MsgDescriptionMarshal>
    {

        MsgDescriptionCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);

        public static System.Guid Iid()
        {
            var guid = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(IMsgDescriptionCollection), typeof(GuidAttribute));
            return guid != null ? System.Guid.Parse(guid.Value) : System.Guid.Empty;
        }

        /// <summary>
        /// Default interface implementation, so an implementer gets enumeration by supplying
        /// CreateEnumerator alone; the returned marshal object serves directly as the enumerator.
        /// </summary>
        IEnumerator<MsgDescriptionMarshal> IEnumerable<MsgDescriptionMarshal>.GetEnumerator()
        {
            var enumerator = CreateEnumerator(out var _ec);
            return enumerator;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
