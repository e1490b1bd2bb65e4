/*
 * Declares the interop contract for a native plugin as a COM-style interface. It carries a fixed
 * interface id and a static helper that reads that id back through reflection. Every method
 * reports failure through an out Drasazo.Errc rather than a return value. Most object-level
 * callbacks take a Guid for the object and a CmReversePathCollectionMarshal for its path.
 */
using System;
using System.Runtime.InteropServices;

namespace Components {
    /// <summary>
    /// This value is the interface id that Iid reads back at run time.
    /// </summary>
    [Guid("99555DB1-A921-320B-904E-41BCD1900E58")]
    public interface ICmwPlugin : Drasazo.IBase, IDisposable {
        Drasazo.StringMarshal GetTypeI(out Drasazo.Errc ec);
        void OnInitPlugin(Drasazo.Arg<ConfigManagerMarshal> cm, Drasazo.Arg<Drasazo.CoreMarshal> systemCore, Guid currentUserId, out Drasazo.Errc ec);
        void OnPluginMessage(Drasazo.Arg<Drasazo.MsgMarshal> msg, out Drasazo.Errc ec);
        /// <summary>
        /// Both visual-initialising calls return a CmwPluginVisualMarshal wrapper, which the caller
        /// gets together with the error code.
        /// </summary>
        Components.CmwPluginVisualMarshal OnInitVisual(Guid id, VisualParams @params, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, Drasazo.SpecPtr sp, out Drasazo.Errc ec);
        Components.CmwPluginVisualMarshal OnInitParamsVisual(Drasazo.SpecPtr sp, out Drasazo.Errc ec);
        void OnObjectCreated(Drasazo.Arg<Drasazo.CoreObjectMarshal> @object, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        bool OnQueryCreateChild(Guid id, string newChildType, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        QueryUserDelete OnQueryDeleteObject(Guid id, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        bool OnQueryRemoveObject(Guid id, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        bool OnQueryChangeParentObject(Guid id, string parentType, Guid parentId, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        void OnQueryImportChildren(Guid id, Drasazo.Arg<ImportObjectsCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        void OnPreParentChanged(Guid id, string parentType, Guid parentId, out Drasazo.Errc ec);
        void OnParentChanged(Guid id, string parentType, Guid parentId, out Drasazo.Errc ec);
        bool IsSupportFeature(Guid id, SupportedFeatures feature, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        void GetDefaultNewObjectParams(string parentType, Guid parentId, Drasazo.Arg<Drasazo.ParamsMarshal> @params, string name, out Drasazo.Errc ec);
        void OnCommand(Guid id, int command, out Drasazo.Errc ec);
        Drasazo.StringCollectionMarshal GetAdditionalIcons(Guid id, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        Drasazo.StringMarshal GetAdditionalName(Guid id, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        Drasazo.StringMarshal OverrideMainIcon(Guid id, out Drasazo.Errc ec);
        CmVisualActionsCollectionMarshal GetAdditionalContextMenu(Guid id, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        Drasazo.StringMarshal GetSortName(Guid id, out Drasazo.Errc ec);
        /// <summary>
        /// Reads the GuidAttribute on ICmwPlugin through reflection and parses its string value.
        /// Guid.Empty is returned only when the attribute is absent.
        /// </summary>
        public static Guid Iid() {
            var attribute = (GuidAttribute)Attribute.GetCustomAttribute(typeof(ICmwPlugin), typeof(GuidAttribute));
            if (attribute != null)
                return Guid.Parse(attribute.Value);
            return Guid.Empty;
        }
    }
}
