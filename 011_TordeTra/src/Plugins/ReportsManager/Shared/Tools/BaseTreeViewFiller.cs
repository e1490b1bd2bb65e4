/*
 * Abstract base for classes that fill a FastTreeViewStore of BaseElement-derived items; each
 * subclass gets the CoreMarshal passed to the constructor through _core.
 */
using Drasazo;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;

namespace TordeTra.Plugins.ReportsManager.Shared.Tools
{
    public abstract class BaseTreeViewFiller<T> where T : BaseElement<T>
    {
        protected CoreMarshal _core;
        public abstract void FillStore(FastTreeViewStore<T> store);

        public BaseTreeViewFiller(CoreMarshal core)
        {
            _core = core;
        }
    }
}
