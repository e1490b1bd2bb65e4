/*
 * Checks ExamplePlugin only through its interop marshal, with every call and answer passing
 * through the vtable. InitPlugin wraps the plugin and initialises it with a host config manager
 * named "Test", a null core and a new Guid. Each test then builds HostReversePath marshals and
 * reads answers, errors and context-menu actions back through the marshal. Errors arrive in two
 * forms: the overload with out Errc fills it and returns null, and the one without throws
 * DrasazoException with the same code and category.
 */
using ComponentsExample;
using Drasazo;
using Xunit;
using Cm = Components.Interop.InteropExtensions;

namespace Components.Tests;

public class CmPluginTests
{
    static CmPluginMarshal InitPlugin()
    {
        var plugin = Cm.MakeInterop(new ExamplePlugin());
        plugin.OnInitPlugin(Cm.MakeInterop(new HostConfigManager("Test")), (CoreMarshal)null, Guid.NewGuid());
        return plugin;
    }

    [Fact]
    public void PluginAnswersComeBackThroughItsVTable()
    {
        var plugin = InitPlugin();
        var path = Cm.MakeInterop(new HostReversePath(Guid.NewGuid(), "Devices"));

        Assert.Equal("example", plugin.GetTypeI().GetAndFree());
        Assert.True(plugin.IsSupportFeature(Guid.Empty, SupportedFeatures.has_additional_context_menu, path));
        Assert.False(plugin.IsSupportFeature(Guid.Empty, SupportedFeatures.serialization, path));
    }

    [Fact]
    public void ErrorSetByThePluginComesBackThroughErrc()
    {
        var plugin = InitPlugin();
        // Built exactly like the path in the first test, with no (type, id) pairs after "Devices",
        // which the plugin rejects as cm_reverse_path_collection_bad.
        var emptyPath = Cm.MakeInterop(new HostReversePath(Guid.NewGuid(), "Devices"));

        Assert.Null(plugin.GetAdditionalContextMenu(Guid.Empty, emptyPath, out var ec));
        Assert.Equal((int)ComponentsException.Errors.cm_reverse_path_collection_bad, ec.error);
        Assert.Equal(ComponentsException.ERROR_CATEGORY, ec.sub);

        var thrown = Assert.Throws<DrasazoException>(() => plugin.GetAdditionalContextMenu(Guid.Empty, emptyPath));
        Assert.Equal((int)ComponentsException.Errors.cm_reverse_path_collection_bad, thrown.GetErrorCode());
        Assert.Equal(ComponentsException.ERROR_CATEGORY, thrown.GetErrorCategory());
    }

    [Fact]
    public void ContextMenuEnumeratesWhatThePluginPutIn()
    {
        var plugin = InitPlugin();
        var path = Cm.MakeInterop(new HostReversePath(Guid.NewGuid(), "Devices", ("camera", Guid.NewGuid()), ("computer", Guid.NewGuid())));

        var seen = ((ICmVisualActionsCollection)plugin.GetAdditionalContextMenu(Guid.Empty, path))
            .Select(action => (action.Command(), action.Name().GetAndFree())).ToList();

        // One action is expected per (type, id) pair of the path, with commands numbered from 0 in
        // path order.
        Assert.Equal(new[] { (0, "Test: select camera"), (1, "Test: select computer") }, seen);
    }
}
