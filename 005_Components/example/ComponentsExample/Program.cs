/*
 * Acts as the host: it wraps the plug-in, prints its type, and initializes it with a config
 * manager named "Example plug-in". It then asks for the context menu of a camera whose path runs
 * camera, computer, root, and prints commands 0 to 2.
 */
using Components;
using Drasazo;
using ComponentsExample;
using Cm = Components.Interop.InteropExtensions;

// The host loads the plug-in and calls it only through its vtable (CmPluginMarshal).
var plugin = Cm.MakeInterop(new ExamplePlugin());
Console.WriteLine($"type: {plugin.GetTypeI().GetAndFree()}");

// This must come before the menu request, since the plug-in reads its name here; no core object is
// passed.
plugin.OnInitPlugin(Cm.MakeInterop(new HostConfigManager("Example plug-in")), (CoreMarshal)null, Guid.NewGuid());

var camera = Guid.NewGuid();
var path = Cm.MakeInterop(new HostReversePath(Guid.NewGuid(), "Devices", ("camera", camera), ("computer", Guid.NewGuid()), ("root", Guid.NewGuid())));
Console.WriteLine($"context menu of camera {camera}:");
foreach (var action in (ICmVisualActionsCollection)plugin.GetAdditionalContextMenu(camera, path))
    Console.WriteLine($"  command {action.Command()}: {action.Name().GetAndFree()}");
