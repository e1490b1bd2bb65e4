/*
 * Blazor component that hand-builds the markup for one tree row: an expand control, a checkbox
 * button, an optional icon, and a tooltip around the number and name. It reads and writes its
 * Model node directly, so the check stamps and parent updates in BaseElement run on each click. It
 * queries the owning FastTreeView for selection, the partial-check display, tooltips and the
 * loading state of children. Clicks go back to that view through EnsureChildren, UpdateDataAsync,
 * ClearValidationError and InvokeStateHasChanged.
 */
using TordeTra.Plugins.ReportsManager.Shared.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Threading.Tasks;

namespace TordeTra.Plugins.ReportsManager.Shared.FastComponents
{
    public class FastTreeViewItem<T> : ComponentBase
        where T : BaseElement<T>
    {
        [Parameter]
        public T Model { get; set; }

        [Parameter]
        public FastTreeView<T> TreeView { get; set; }

        /// <summary>
        /// Always uses visual mode, so a checked node never shows the partial icon here.
        /// </summary>
        public bool PartlyChecked
        {
            get
            {
                return Model.IsPartlyChecked(true);
            }
        }

        public bool Checked
        {
            get
            {
                return Model.Checked;
            }
            set
            {
                Model.Checked = value;
            }
        }

        public bool Expanded
        {
            get
            {
                return Model.Expanded;
            }
            set
            {
                Model.Expanded = value;
            }
        }


        protected string _enabledStyle = "mud-button-root mud-icon-button mud-primary-text hover:mud-primary-hover mud-ripple mud-ripple-icon tree-view-item-button";
        protected string _disabledStyle = "mud-button-root mud-icon-button mud-disabled mud-primary-text tree-view-item-button pointer-events-none";
        protected string _backgroundColor
        {
            get
            {
                // A reference comparison, so only the exact selected instance is highlighted.
                if(TreeView.SelectedItem == Model)
                    return "#EFF0F1";
                return "default";
            }
        }
        /// <summary>
        /// Computed once while Model.Margin is empty and cached on the node afterwards. It uses
        /// 10px per ancestor, plus 24px when there is no expand button, so checkboxes line up with
        /// rows that have one. Example: depth 2 without children gives 44px.
        /// </summary>
        protected string Margin
        {
            get
            {
                if (Model.Margin=="")
                {
                    int marg = GetItemLevel(Model) * 10;
                    if (!IsExpandVisible)
                        marg += 24;
                    Model.Margin = marg.ToString() + "px";
                }
                return Model.Margin;
            }
        }
        protected string CheckIcon
        {
            get
            {
                // The partial icon takes priority over the checked one, and it is only shown when
                // the view enables it.
                if(TreeView.ShowPartlyCheck && PartlyChecked)
                    return "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><g><path d=\"M19,3H5C3.9,3,3,3.9,3,5v14c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2V5C21,3.9,20.1,3,19,3z M17,13H7v-2h10V13z\"/></g></g></g>";
                if (Checked)
                    return "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.11 0 2-.9 2-2V5c0-1.1-.89-2-2-2zm-9 14l-5-5 1.41-1.41L10 14.17l7.59-7.59L19 8l-9 9z\"/>";
                return "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 5v14H5V5h14m0-2H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2z\"/>";
            }
        }
        protected string ExpandIcon
        {
            get
            {
                if (Expanded)
                    return "<path d=\"M24 24H0V0h24v24z\" fill=\"none\" opacity=\".87\"/><path d=\"M16.59 8.59L12 13.17 7.41 8.59 6 10l6 6 6-6-1.41-1.41z\"/>";
                return "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M10 6L8.59 7.41 13.17 12l-4.58 4.59L10 18l6-6-6-6z\"/>";
            }
        }
        protected bool IsChildsRequested
        {
            get
            {
                return TreeView.IsChildrenRequest(Model);
            }
        }
        protected bool IsExpandVisible
        {
            get
            {
                return Model.HasChildren;
            }
        }
        protected string _checkboxStyle
        { 
            get
            {
                if (!Model.ReadOnly)
                    return _enabledStyle;
                return _disabledStyle;
            }
        }

        /// <summary>
        /// Sequence numbers are fixed per source position because Blazor's diff matches frames by
        /// them. The two buttons use separate regions at 9 and 10, so their inner numbers do not
        /// collide.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "tree-view-item");
            builder.AddAttribute(2, "style", $"margin-left:{Margin};display:flex;align-content:center;background-color:{_backgroundColor};position:relative;place-items:center;");

            if (IsExpandVisible)
            {
                // While the view reports that this node's children are being requested, an
                // indeterminate spinner of the same 24px size replaces the expand button.
                if (IsChildsRequested)
                {
                    builder.OpenElement(3, "div");
                    builder.AddAttribute(4, "style", "height:24px;width:24px;display: flex;align-content: center;");
                    builder.OpenComponent<MudProgressCircular>(5);
                    builder.AddComponentParameter(6, "Color", Color.Primary);
                    builder.AddComponentParameter(7, "Style", "height:24px;width:24px;");
                    builder.AddComponentParameter(8, "Indeterminate", true);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else
                {
                    RenderIconButton(builder, 9, "mud-button-root mud-icon-button mud-primary-text hover:mud-primary-hover mud-ripple mud-ripple-icon tree-view-item-button", OnExpand_Click, ExpandIcon);
                }
            }

            RenderIconButton(builder, 10, _checkboxStyle, OnCheck_Click, CheckIcon);

            if (!string.IsNullOrEmpty(Model.GetIcon()))
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "style", "padding-right: 2px;");
                builder.OpenComponent<MudImage>(13);
                builder.AddComponentParameter(14, "Src", Model.GetIcon());
                builder.AddComponentParameter(15, "Height", (int?)20);
                builder.AddComponentParameter(16, "Width", (int?)20);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenComponent<MudTooltip>(17);
            builder.AddComponentParameter(18, "Text", Model.Name);
            builder.AddComponentParameter(19, "Duration", 0d);
            builder.AddComponentParameter(20, "RootStyle", "overflow: hidden;");
            builder.AddComponentParameter(21, "Delay", 0d);
            builder.AddComponentParameter(22, "Disabled", !TreeView.ShowTooltips);
            builder.AddComponentParameter(23, "ChildContent", (RenderFragment)RenderItemContent);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// The transparent overlay begins 48px in, past the two 24px buttons, so clicking the text
        /// selects the row without toggling the checkbox or expand button. Ellipsis clipping is
        /// applied only when tooltips are on to show the full name.
        /// </summary>
        private void RenderItemContent(RenderTreeBuilder builder)
        {
            if (TreeView.SelectableItems)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "style", "left: 48px; width:calc(100% - 48px); height:24px; position:absolute;");
                builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
                builder.CloseElement();
            }

            string overflow = TreeView.ShowTooltips ? ";overflow: hidden;text-overflow: ellipsis;" : "";
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "style", "white-space: nowrap " + overflow + ";");
            builder.AddContent(5, Model.GetNumber());
            builder.AddContent(6, " ");
            builder.AddContent(7, Model.Name);
            builder.CloseElement();
        }

        /// <summary>
        /// OpenRegion starts a fresh sequence space, so the same numbers 0 to 10 can be reused for
        /// every button. The icon is inserted as raw SVG markup inside the svg element.
        /// </summary>
        private void RenderIconButton(RenderTreeBuilder builder, int sequence, string cssClass, Action onClick, string icon)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "mud-icon-button-label");
            builder.OpenElement(5, "svg");
            builder.AddAttribute(6, "class", "mud-icon-root mud-svg-icon");
            builder.AddAttribute(7, "focusable", "false");
            builder.AddAttribute(8, "viewBox", "0 0 24 24");
            builder.AddAttribute(9, "aria-hidden", "true");
            builder.AddContent(10, new MarkupString(icon));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Counts ancestors through Parent, so a root is at level 0 and its grandchild at level 2.
        /// </summary>
        protected int GetItemLevel(T el, int level = 0)
        {
            if(el.Parent != null)
            {
                level = GetItemLevel(el.Parent, level + 1);
            }
            return level;
        }

        /// <summary>
        /// Expanded is set before any await, so the next render already shows the new state.
        /// Children are only ensured when expanding, and the view is refreshed in both directions.
        /// </summary>
        public async Task ExpandChildren(bool expand)
        {
            Expanded = expand;

            if (expand)
            {
                await TreeView.EnsureChildren(Model);
            }

            await TreeView.UpdateDataAsync();
        }

        private async void OnExpand_Click()
        {
            await ExpandChildren(!Expanded);
        }

        /// <summary>
        /// Toggling Checked stamps the node and can update its parent through BaseElement. In None
        /// mode the click stops there, leaving descendants as they are. Otherwise the new state is
        /// pushed to every descendant, the selected preset is cleared because the selection no
        /// longer matches it, and the view is re-rendered.
        /// </summary>
        protected void OnCheck_Click()
        {
            if (Model.ReadOnly)
                return;

            Checked = !Checked;

            // Клик по чекбоксу ..
            if (TreeView.CheckSelectMode == CheckSelectMode.None)
                return;

            RecursiveChildCheck(Model);
            TreeView.SelectedPreset = null;
            TreeView.ClearValidationError();
            TreeView.InvokeStateHasChanged();
        }

        protected void OnClick()
        {
            TreeView.SelectedItem = Model;
        }

        /// <summary>
        /// For a reference node, this walks its Ref target's children. It goes depth-first, and
        /// each assignment stamps the child and raises its event, so parents may reconcile while
        /// the walk is still running.
        /// </summary>
        protected void RecursiveChildCheck(T el)
        {
            var _children = el.IsReference && el.Ref != null ? el.Ref.Children : el.Children;
            foreach (var child in _children)
            {
                child.Checked = el.Checked;
                RecursiveChildCheck(child);
            }
        }

        private string CreateSvgImage()
        {
            return $"<image href=\"{Model.GetIcon()}\" width=\"24\" height=\"24\" />";
        }


        /// <summary>
        /// Runs StateHasChanged through the component's dispatcher, so it can be called from
        /// outside the render context.
        /// </summary>
        public async Task InvokeStateHasChanged()
        {
            await InvokeAsync(StateHasChanged);
        }

    }
}
