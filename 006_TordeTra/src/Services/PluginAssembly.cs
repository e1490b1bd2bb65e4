/*
 * Holds one loaded plugin: its info object, its UI and Shared assemblies, the server's plugin
 * record, and file revision data for both assemblies. On construction it scans the UI assembly for
 * the component type that renders the plugin.
 */
using TordeTra.Shared.Models;
using TordeTra.Shared.Plugins;
using Microsoft.AspNetCore.Components;
using System.Reflection;


namespace TordeTra.Services
{
    public class PluginAssembly
    {
        public JPlugin JPlugin { get; private set; }
        public IPluginInfo PluginInfo { get; private set; }
        public Assembly UI { get; private set; }
        public Assembly Shared { get; private set; }

        /// <summary>
        /// Null when no component type in the UI assembly matches the main component name.
        /// </summary>
        public Type? RenderFragmentType { get; private set; }

        public WFRInfo? UIWFRInfo { get; private set; }
        public WFRInfo? SharedWFRInfo { get; private set; }

        public PluginAssembly(IPluginInfo pluginInfo, Assembly ui, Assembly shared, JPlugin jPlugin, WFRInfo? uiWFRInfo, WFRInfo? sharedWFRInfo)
        {
            PluginInfo = pluginInfo;
            UI = ui;
            Shared = shared;

            // Must run after PluginInfo and UI are assigned, since it reads both.
            FindRenderFragment();

            JPlugin = jPlugin;
            UIWFRInfo = uiWFRInfo;
            SharedWFRInfo = sharedWFRInfo;
        }


        /// <summary>
        /// Matches a ComponentBase-derived type whose short name equals GetMainComponentName();
        /// when several types match, the last one enumerated is kept.
        /// </summary>
        private void FindRenderFragment()
        {
            foreach (var type in UI.DefinedTypes)
            {
                var reflectedType = type.AsType();
                if (typeof(ComponentBase).IsAssignableFrom(reflectedType))
                {
                    if (reflectedType.Name == PluginInfo.GetMainComponentName())
                    {
                        RenderFragmentType = reflectedType;
                    }
                }
            }
        }
    }
}
