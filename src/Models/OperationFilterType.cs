/*
 * An operation filter option: id, name and optional Telerik font icon.
 */
using Telerik.FontIcons;

namespace briberia.Models
{
    public class OperationFilterType
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public FontIcon? Icon { get; set; }
    }
}
