// Stand-in for Telerik UI for Blazor (not served by any registry here): buttons, grid columns and settings components written in C#.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components.Common;
using Telerik.Blazor.Components.Common.Button.Contracts;

namespace Telerik.Blazor.Components
{
    public class TelerikButton : ButtonBase
    {
        [Parameter] public ButtonType ButtonType { get; set; } = ButtonType.Submit;
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        protected override string Type => ButtonType.ToString().ToLowerInvariant();
        protected override Task Click(MouseEventArgs e) => OnClick.InvokeAsync(e);
    }

    // In a GridCommandColumn the grid cascades the row's GridCommandEventArgs; in the toolbar there is none.
    public class GridCommandButton : ButtonBase
    {
        [CascadingParameter] GridBase Grid { get; set; }
        [CascadingParameter] GridCommandEventArgs Row { get; set; }
        [Parameter] public string Command { get; set; }
        [Parameter] public EventCallback<GridCommandEventArgs> OnClick { get; set; }

        protected override async Task Click(MouseEventArgs e)
        {
            if (Command == "ExcelExport") await Grid.ExportAsync();
            await OnClick.InvokeAsync(Row ?? new GridCommandEventArgs());
        }
    }

    public class ListViewCommandButton : ButtonBase
    {
        [CascadingParameter] ListViewCommandEventArgs Row { get; set; }
        [Parameter] public EventCallback<ListViewCommandEventArgs> OnClick { get; set; }
        protected override Task Click(MouseEventArgs e) => OnClick.InvokeAsync(Row);
    }

    public class GridColumn : ColumnBase
    {
        [Parameter] public string Field { get; set; }
        [Parameter] public string DisplayFormat { get; set; }
        [Parameter] public RenderFragment<object> Template { get; set; }
        [Parameter] public Type FieldType { get; set; }
        [Parameter] public bool Filterable { get; set; }
        [Parameter] public bool Editable { get; set; }
        [Parameter] public GridEditorType EditorType { get; set; }
    }

    public class GridCheckboxColumn : ColumnBase
    {
        [Parameter] public bool CheckBoxOnlySelection { get; set; }
        [Parameter] public bool SelectAll { get; set; }
        [Parameter] public GridSelectAllMode SelectAllMode { get; set; }
    }

    public class GridCommandColumn : ColumnBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
    }

    public class GridExcelExport : ComponentBase
    {
        [CascadingParameter] GridBase Grid { get; set; }
        [Parameter] public string FileName { get; set; }
        [Parameter] public bool AllPages { get; set; }
        [Parameter] public EventCallback<GridBeforeExcelExportEventArgs> OnBeforeExport { get; set; }
        protected override void OnInitialized() => Grid.Excel = this;
    }

    /// <summary>
    /// This stub keeps Width and MinWidth without acting on them, whereas Telerik sizes the grid's
    /// popup edit form with them.
    /// </summary>
    public class GridPopupEditSettings : ComponentBase
    {
        [Parameter] public string Width { get; set; }
        [Parameter] public string MinWidth { get; set; }
    }

    /// <summary>
    /// Height is kept but not applied here; in Telerik it sets the height of the dropdown list's
    /// popup.
    /// </summary>
    public class DropDownListPopupSettings : ComponentBase
    {
        [Parameter] public string Height { get; set; }
    }

    // Name="Close" renders a button that closes the window; other actions render nothing.
    public class WindowAction : ComponentBase
    {
        [CascadingParameter] TelerikWindow Window { get; set; }
        [Parameter] public string Name { get; set; }
        [Parameter] public bool Hidden { get; set; }

        /// <summary>
        /// Telerik's window also draws built-in Minimize and Maximize buttons, which this stub
        /// leaves out.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            if (Name != "Close" || Hidden) return;
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "k-button k-window-action");
            b.AddAttribute(3, "onclick", EventCallback.Factory.Create(this, Window.Close));
            b.AddContent(4, "Close");
            b.CloseElement();
        }
    }
}
