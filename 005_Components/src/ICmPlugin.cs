/*
 * Declares the plugin contract the host calls through: initialization with a ConfigManagerMarshal,
 * the core and the current user id, creation of visuals, queries and notifications around object
 * creation, deletion, removal, reparenting and import, and lookups for icons, names, context menus
 * and sort keys. Every method except Iid reports failure through an out Errc rather than by
 * throwing, and many take the object's Guid together with a reverse path collection. Iid exposes
 * the interface's GUID attribute at runtime.
 */
using System.Runtime.InteropServices;

namespace Components
{
    /// <summary>
    /// This GUID is the value Iid reads back, so changing it changes the identity that Iid reports
    /// for the interface.
    /// </summary>
    [Guid("04C8F052-0C1C-3767-BE3F-06CD5BBCA35B")]
    public interface ICmPlugin : Drasazo.IBase, System.IDisposable
    {
        /// <summary>
        /// Failure is returned in ec rather than thrown, so a caller checks ec before relying on
        /// the returned value.
        /// </summary>
        Drasazo.StringMarshal GetTypeI(out Drasazo.Errc ec);
        void OnInitPlugin(Drasazo.Arg<ConfigManagerMarshal> cm, Drasazo.Arg<Drasazo.CoreMarshal> systemCore, System.Guid currentUserId, out Drasazo.Errc ec);
        void OnPluginMessage(Drasazo.Arg<Drasazo.MsgMarshal> msg, out Drasazo.Errc ec);
        CmPluginVisualMarshal OnInitVisual(System.Guid id, Components.VisualParams @params, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        CmPluginVisualMarshal OnInitParamsVisual(out Drasazo.Errc ec);

        void OnObjectCreated(Drasazo.Arg<Drasazo.CoreObjectMarshal> @object, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        bool OnQueryCreateChild(System.Guid id, string newChildType, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec); // output [t/f:allow/denied]
        /// <summary>
        /// Unlike the other query methods, deletion is answered with a QueryUserDelete value
        /// instead of a bool.
        /// </summary>
        QueryUserDelete OnQueryDeleteObject(System.Guid id, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        bool OnQueryRemoveObject(System.Guid id, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);// output [t/f:allow/denied]
        bool OnQueryChangeParentObject(System.Guid id, string parentType, System.Guid parentId, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec); // output [t/f:allow/denied]
        // Called to query the ability to import objects
        void OnQueryImportChildren(System.Guid id, Drasazo.Arg<ImportObjectsCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        void OnPreParentChanged(System.Guid id, string parentType, System.Guid parentId, out Drasazo.Errc ec);
        void OnParentChanged(System.Guid id, string parentType, System.Guid parentId, out Drasazo.Errc ec);
        bool IsSupportFeature(System.Guid id, SupportedFeatures feature, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        void GetDefaultNewObjectParams(string parentType, System.Guid parentId, Drasazo.Arg<Drasazo.ParamsMarshal> @params, string name, out Drasazo.Errc ec);
        void OnCommand(System.Guid id, int command, out Drasazo.Errc ec);
        Drasazo.StringCollectionMarshal GetAdditionalIcons(System.Guid id, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        Drasazo.StringMarshal GetAdditionalName(System.Guid id, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        Drasazo.StringMarshal OverrideMainIcon(System.Guid id, out Drasazo.Errc ec);
        CmVisualActionsCollectionMarshal GetAdditionalContextMenu(System.Guid id, Drasazo.Arg<CmReversePathCollectionMarshal> pathReverseColl, out Drasazo.Errc ec);
        Drasazo.StringMarshal GetSortName(System.Guid id, out Drasazo.Errc ec);

        /// <summary>
        /// Reads the GUID attribute by reflection on every call. Because the attribute is declared
        /// on this interface, the Guid.Empty branch is reached only if that attribute is removed.
        /// </summary>
        static System.Guid Iid()
        {
            GuidAttribute guidAttribute = (GuidAttribute)System.Attribute.GetCustomAttribute(typeof(ICmPlugin), typeof(GuidAttribute));
            if (guidAttribute != null)
            {
                return System.Guid.Parse(guidAttribute.Value);
            }

            return System.Guid.Empty;
        }
    }
}
