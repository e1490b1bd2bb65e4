/*
 * Declares an interface of calls that each report through an out Errc: a revision number and
 * version string, exit, apply and discard notices, message handling, queries for changed data and
 * verification, a widget getter, and serialization in and out keyed by a Guid. Iid reads the
 * interface's GuidAttribute, or gives Guid.Empty without one.
 */
using Drasazo;

using System;
using System.Runtime.InteropServices;

namespace Components
{
  [Guid("C73FD5FA-4FAC-3682-A63F-7B6313739319")]
  public interface ICmPluginVisual : IBase
  {
    uint GetRevision(out Errc ec);

    StringMarshal GetVersion(out Errc ec);

    void OnExitVisual(out Errc ec);

    void OnApply(out Errc ec);

    void OnDiscard(out Errc ec);

    void OnMsg(Arg<MsgMarshal> msg, out Errc ec);

    bool OnQueryDataChanged(out Errc ec);

    WidgetPtr GetWidget(out Errc ec);

    bool OnVerification(out Errc ec);

    CmSerializationMarshal OnSerialize(Guid id, out Errc ec);

    void OnDeserialize(Guid id, Arg<CmSerializationMarshal> serialization, out Errc ec);

    public static new Guid Iid()
    {
      var attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(ICmPluginVisual), typeof(GuidAttribute));
      if (attr != null)
      {
        return Guid.Parse(attr.Value);
      }

      return Guid.Empty;
    }
  };
}
