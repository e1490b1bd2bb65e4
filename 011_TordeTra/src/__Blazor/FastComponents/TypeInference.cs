/*
 * Renders MudBlazor's generic MudTextField, MudTable and MudInput through generic helper methods,
 * so that each component's type argument T is inferred from the typed values passed in, such as
 * Value, Items or the Validation function. Each helper opens the component at sequence number seq,
 * adds every parameter with its own sequence number in a fixed order, and closes the component.
 * The caller supplies all the sequence numbers.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

#pragma warning disable 219, 612, 618
#nullable enable

namespace __Blazor.TordeTra.Plugins.ReportsManager.Shared.FastComponents.FastTreePresetCreateDialog
{
    /// <summary>
    /// Gives the generic MudTextField a call site from which its type argument is taken, as in
    /// 004's ConnectionsEditor TypeInference.
    /// </summary>
    static class TypeInference
    {
        public static void CreateMudTextField_0<T>(RenderTreeBuilder __builder, int seq, int __seq0, Func<T, string> __arg0, int __seq1, bool __arg1, int __seq2, string __arg2, int __seq3, Margin __arg3, int __seq4, Variant __arg4, int __seq5, bool __arg5, int __seq6, string __arg6, int __seq7, int __arg7, int __seq8, string __arg8, int __seq9, string __arg9, int __seq10, T __arg10, int __seq11, EventCallback<T> __arg11)
        {
            // OpenComponent and CloseComponent must pair up, and every frame added between them
            // becomes a parameter of this component. Blazor's diff matches frames across renders
            // by sequence number, so a call site must pass the same numbers on each render.
            __builder.OpenComponent<MudTextField<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Validation", __arg0);
            __builder.AddComponentParameter(__seq1, "Required", __arg1);
            __builder.AddComponentParameter(__seq2, "Label", __arg2);
            __builder.AddComponentParameter(__seq3, "Margin", __arg3);
            __builder.AddComponentParameter(__seq4, "Variant", __arg4);
            __builder.AddComponentParameter(__seq5, "Immediate", __arg5);
            __builder.AddComponentParameter(__seq6, "RequiredError", __arg6);
            __builder.AddComponentParameter(__seq7, "MaxLength", __arg7);
            // spellcheck and autocomplete go in as plain attributes, not component parameters.
            // MudBlazor gathers unmatched attributes and passes them on to the rendered HTML.
            __builder.AddAttribute(__seq8, "spellcheck", __arg8);
            __builder.AddAttribute(__seq9, "autocomplete", __arg9);
            // Value together with ValueChanged is the pair that @bind-Value expands to, and the
            // callback receives each new T.
            __builder.AddComponentParameter(__seq10, "Value", __arg10);
            __builder.AddComponentParameter(__seq11, "ValueChanged", __arg11);
            __builder.CloseComponent();
        }
    }
}

namespace __Blazor.TordeTra.Plugins.ReportsManager.Shared.FastComponents.FastTreePresetEditDialog
{
    /// <summary>
    /// Gives the generic MudTable and MudInput call sites from which their type arguments are
    /// taken.
    /// </summary>
    static class TypeInference
    {
        public static void CreateMudTable_0<T>(RenderTreeBuilder __builder, int seq, int __seq0, IEnumerable<T> __arg0, int __seq1, string __arg1, int __seq2, bool __arg2, int __seq3, bool __arg3, int __seq4, bool __arg4, int __seq5, RenderFragment __arg5, int __seq6, RenderFragment __arg6, int __seq7, RenderFragment<T> __arg7)
        {
            // T comes from Items. RowTemplate is called with each item of Items to render its row,
            // while ColGroup and HeaderContent render once.
            __builder.OpenComponent<MudTable<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Items", __arg0);
            __builder.AddComponentParameter(__seq1, "Height", __arg1);
            __builder.AddComponentParameter(__seq2, "Dense", __arg2);
            __builder.AddComponentParameter(__seq3, "Hover", __arg3);
            __builder.AddComponentParameter(__seq4, "FixedHeader", __arg4);
            __builder.AddComponentParameter(__seq5, "ColGroup", __arg5);
            __builder.AddComponentParameter(__seq6, "HeaderContent", __arg6);
            __builder.AddComponentParameter(__seq7, "RowTemplate", __arg7);
            __builder.CloseComponent();
        }

        public static void CreateMudInput_1<T>(RenderTreeBuilder __builder, int seq, int __seq0, Func<T, string> __arg0, int __seq1, Variant __arg1, int __seq2, bool __arg2, int __seq3, bool __arg3, int __seq4, string __arg4, int __seq5, Margin __arg5, int __seq6, int __arg6, int __seq7, EventCallback<KeyboardEventArgs> __arg7, int __seq8, bool __arg8, int __seq9, string __arg9, int __seq10, string __arg10, int __seq11, T __arg11, int __seq12, EventCallback<T> __arg12)
        {
            // Same pattern as MudTextField, with the bare MudInput. OnKeyUp takes a plain
            // KeyboardEventArgs callback, so unlike Value it plays no part in inferring T.
            __builder.OpenComponent<MudInput<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Validation", __arg0);
            __builder.AddComponentParameter(__seq1, "Variant", __arg1);
            __builder.AddComponentParameter(__seq2, "AutoFocus", __arg2);
            __builder.AddComponentParameter(__seq3, "Immediate", __arg3);
            __builder.AddComponentParameter(__seq4, "Style", __arg4);
            __builder.AddComponentParameter(__seq5, "Margin", __arg5);
            __builder.AddComponentParameter(__seq6, "MaxLength", __arg6);
            __builder.AddComponentParameter(__seq7, "OnKeyUp", __arg7);
            __builder.AddComponentParameter(__seq8, "Underline", __arg8);
            __builder.AddAttribute(__seq9, "spellcheck", __arg9);
            __builder.AddAttribute(__seq10, "autocomplete", __arg10);
            __builder.AddComponentParameter(__seq11, "Value", __arg11);
            __builder.AddComponentParameter(__seq12, "ValueChanged", __arg12);
            __builder.CloseComponent();
        }
    }
}
#pragma warning restore 219, 612, 618
