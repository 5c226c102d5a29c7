// Stand-in for Telerik UI for Blazor (not served by any registry here): shared bases of the grid, its columns and the buttons.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace Telerik.Blazor.Components.Common
{
    // What the grid's columns, export settings and command buttons reach through the cascade.
    public abstract class GridBase : ComponentBase
    {
        internal readonly List<ColumnBase> Columns = new();
        internal GridExcelExport Excel;
        internal abstract Task ExportAsync();
    }

    // A column registers itself with its grid and renders nothing; the grid renders its cells.
    public abstract class ColumnBase : ComponentBase, IDisposable
    {
        [CascadingParameter] internal GridBase Grid { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public bool? Visible { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public bool Locked { get; set; }
        [Parameter] public bool Lockable { get; set; }
        [Parameter] public bool ShowColumnMenu { get; set; }
        [Parameter] public bool ShowColumnChooser { get; set; }
        [Parameter] public bool VisibleInColumnChooser { get; set; }
        protected override void OnInitialized() => Grid.Columns.Add(this);
        public void Dispose() => Grid.Columns.Remove(this);
    }

    // Renders its content after the components rendered before it have taken their parameters (the grid's columns).
    public class Defer : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    static class Util
    {
        internal static object Get(object o, string field) => field == null ? o : o?.GetType().GetProperty(field)?.GetValue(o); // no field: the item itself (primitive data)
        internal const string Overlay = "position:fixed;inset:0;display:flex;align-items:center;justify-content:center;background:#0005;z-index:1000";
        internal const string Box = "background:#fff;padding:1em;overflow:auto;";
    }
}

namespace Telerik.Blazor.Components.Common.Button.Contracts
{
    // A <button> with an optional icon label (the FontIcon's name) and its content.
    public abstract class ButtonBase : ComponentBase
    {
        [Parameter] public string Id { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public FontIcon? Icon { get; set; }
        [Parameter] public string ThemeColor { get; set; }
        [Parameter] public string FillMode { get; set; }
        [Parameter] public string Size { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected virtual string Type => "button";
        protected abstract Task Click(MouseEventArgs e);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", Type);
            b.AddAttribute(2, "id", Id);
            b.AddAttribute(3, "class", ("k-button " + Class).Trim());
            b.AddAttribute(4, "disabled", !Enabled);
            b.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            if (Icon != null)
            {
                b.OpenElement(6, "span");
                b.AddAttribute(7, "class", "k-icon");
                b.AddContent(8, Icon.ToString());
                b.CloseElement();
            }
            b.AddContent(9, ChildContent);
            b.CloseElement();
        }
    }
}
