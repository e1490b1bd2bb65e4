/*
 * Helpers that add generic components to a Blazor render tree, with the type argument inferred
 * from the values passed in. One builds a CascadingValue with Value, Name and ChildContent; the
 * other builds a FastTreeView bound to a node set, callbacks, presets and display flags.
 */
using System;
using System.Collections.Generic;
using Drasazo;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;
using TordeTra.Plugins.ReportsManager.Shared.Plugins;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;

#pragma warning disable 219, 612, 618
#nullable enable

namespace __Blazor.Connections.ConnectionsEditor
{
    static class TypeInference
    {
        public static void CreateCascadingValue_0<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, string __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
            __builder.OpenComponent<global::Microsoft.AspNetCore.Components.CascadingValue<TValue>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "Name", __arg1);
            __builder.AddComponentParameter(__seq2, "ChildContent", __arg2);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Each parameter is paired with its own sequence number, which the renderer uses to match
        /// parameters between renders.
        /// </summary>
        public static void CreateFastTreeView_1<T>(RenderTreeBuilder __builder, int seq, int __seq0, HashSet<T> __arg0, int __seq1, Action<string, byte> __arg1, int __seq2, Action<string, byte> __arg2, int __seq3, List<FastTreePreset> __arg3, int __seq4, bool __arg4, int __seq5, bool __arg5, int __seq6, bool __arg6, int __seq7, Action<FastTreeView<T>> __arg7)
        where T : BaseElement<T>
        {
            __builder.OpenComponent<global::TordeTra.Plugins.ReportsManager.Shared.FastComponents.FastTreeView<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Data", __arg0);
            __builder.AddComponentParameter(__seq1, "SendDataAction", __arg1);
            __builder.AddComponentParameter(__seq2, "SetPresetAction", __arg2);
            __builder.AddComponentParameter(__seq3, "Presets", __arg3);
            __builder.AddComponentParameter(__seq4, "ShowPartlyCheck", __arg4);
            __builder.AddComponentParameter(__seq5, "ChangeSelectMode", __arg5);
            __builder.AddComponentParameter(__seq6, "SelectableItems", __arg6);
            // The captured instance is cast to FastTreeView<T> and passed to the last callback,
            // giving the caller a typed reference to the rendered tree.
            __builder.AddComponentReferenceCapture(__seq7, (__value) => {
                __arg7((global::TordeTra.Plugins.ReportsManager.Shared.FastComponents.FastTreeView<T>)__value);
            }
            );
            __builder.CloseComponent();
        }
    }
}
#pragma warning restore 219, 612, 618
