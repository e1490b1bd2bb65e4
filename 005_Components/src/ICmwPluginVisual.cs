/*
 * Declares the managed contract for a native plugin visual with the same GUID in the Guid
 * attribute and in Iid. Each method reports status through an out Errc. OnSerialize and
 * OnDeserialize take an id Guid and return or receive a CmSerializationMarshal.
 */
using Drasazo;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Components.Interop;
using static System.Net.Mime.MediaTypeNames;

namespace Components
{
    [Guid("5010D7B2-7EA9-38B8-A6C6-A82BC19CD189")]
    public interface ICmwPluginVisual : IBase, IDisposable
    {
        uint GetRevision(out Errc ec);
        StringMarshal GetVersion(out Errc ec);
        void OnExitVisual(out Errc ec);
        void OnApply(out Errc ec);
        void OnDiscard(out Errc ec);
        void OnMsg(Arg<MsgMarshal> msg, out Errc ec);
        bool OnQueryDataChanged(out Errc ec);
        bool OnVerification(out Errc ec);
        CmSerializationMarshal OnSerialize(Guid id, out Errc ec);
        void OnDeserialize(Guid id, Arg<CmSerializationMarshal> serialization, out Errc ec);
         static Guid Iid()
        {
            return Guid.Parse("5010D7B27EA938B8A6C6A82BC19CD189");
        }
    }
}
