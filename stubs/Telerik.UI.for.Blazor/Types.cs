// Stand-in for Telerik UI for Blazor (not served by any registry here): enums, constants, event arguments and helpers the app's pages name.

namespace Telerik.Blazor
{
    /// <summary>
    /// Imitates the Telerik types the pages name; DialogFactory adds each alert to a list, calls
    /// the change callback and returns a task that Close completes after removing that alert.
    /// </summary>
    public enum ButtonType { Submit, Button, Reset }
    /// <summary>
    /// Only None exists here, while the Telerik GridFilterMode also offers FilterRow and
    /// FilterMenu.
    /// </summary>
    public enum GridFilterMode { None }
    public enum GridSelectionMode { None, Single, Multiple }
    public enum GridSelectAllMode { Current, All }
    public enum GridScrollMode { Scrollable }
    public enum GridEditorType { DatePicker }
    public enum FormEditorType { DatePicker }
    public enum NotificationHorizontalPosition { Center }
    public enum NotificationVerticalPosition { Bottom }

    public static class ThemeConstants
    {
        public static class Button
        {
            public static class FillMode { public const string Solid = "solid"; }
            public static class ThemeColor { public const string Primary = "primary"; }
        }
        public static class TextBox
        {
            public static class Size { public const string Large = "lg"; }
        }
    }

    // Cascaded by TelerikRootComponent; AlertAsync shows a modal there and completes when its OK is clicked.
    public class DialogFactory
    {
        internal record Alert(string Text, string Title) { internal readonly TaskCompletionSource Done = new(); }
        internal readonly List<Alert> Alerts = new();
        readonly Func<Task> changed;
        internal DialogFactory(Func<Task> changed) => this.changed = changed;

        public Task AlertAsync(string text, string title = null)
        {
            var a = new Alert(text, title);
            Alerts.Add(a);
            changed();
            return a.Done.Task;
        }

        internal void Close(Alert a)
        {
            Alerts.Remove(a);
            a.Done.TrySetResult();
        }
    }
}

namespace Telerik.Blazor.Components
{
    public class GridCommandEventArgs { public object Item { get; set; } }
    public class ListViewCommandEventArgs { public object Item { get; set; } }
    public class GridRowRenderEventArgs { public object Item { get; set; } public string Class { get; set; } }
    public class GridState<TItem> { public int? Page { get; set; } }
    public class GridStateEventArgs<TItem> { public GridState<TItem> GridState { get; set; } }
    public class ExcelExportableColumn { public string Field { get; set; } public string Title { get; set; } }
    public class GridBeforeExcelExportEventArgs { public List<ExcelExportableColumn> Columns { get; set; } }
    public class NotificationModel { public string Text { get; set; } public string ThemeColor { get; set; } }
}

namespace Telerik.FontIcons
{
    public enum FontIcon { Plus, ArrowRight, ArrowRotateCw, FileExcel, Trash, ZoomIn, Save, Pencil, Play, Calendar, Stop }
}

namespace Telerik.DataSource.Extensions
{
    public static class StringExtensions
    {
        public static bool IsCaseInsensitiveEqual(this string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class TelerikServiceCollectionExtensions
    {
        // Nothing to register: DialogFactory is cascaded by TelerikRootComponent.
        public static IServiceCollection AddTelerikBlazor(this IServiceCollection services) => services;
    }
}
