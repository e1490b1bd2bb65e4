/*
 * Draws a loading placeholder: a centered horizontal MudStack holding a 46px square rectangle
 * skeleton where an icon would sit and a 28px by 150px skeleton where a label would sit. It has no
 * parameters, injected services or state, so every instance renders the same markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TordeTra.Shell.Client.Shared
{
    public class NavButtonSkeleton : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MudBlazor.MudStack>(0);
            __builder.AddComponentParameter(1, "Spacing", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
            __builder.AddComponentParameter(2, "Row", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddComponentParameter(3, "Justify", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Justify?>(new MudBlazor.Justify?(MudBlazor.Justify.Center)));
            __builder.AddComponentParameter(4, "AlignItems", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.AlignItems?>(new MudBlazor.AlignItems?(MudBlazor.AlignItems.Center)));
            __builder.AddComponentParameter(5, "Class", (object)"mx-2");
            __builder.AddAttribute(6, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<MudBlazor.MudSkeleton>(7);
                __builder2.AddComponentParameter(8, "SkeletonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.SkeletonType>(MudBlazor.SkeletonType.Rectangle));
                // 46px equals the max-height that NavButton puts in its style, so replacing this
                // placeholder with a real button keeps the row height.
                __builder2.AddComponentParameter(9, "Height", (object)"46px");
                __builder2.AddComponentParameter(10, "Width", (object)"46px");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(11, "\n    ");
                __builder2.OpenComponent<MudBlazor.MudSkeleton>(12);
                // No SkeletonType is set here, so this bar uses MudSkeleton's default shape,
                // unlike the rectangle before it.
                __builder2.AddComponentParameter(13, "Height", (object)"28px");
                __builder2.AddComponentParameter(14, "Width", (object)"150px");
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }
}
