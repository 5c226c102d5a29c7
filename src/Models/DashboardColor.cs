/*
 * Six colour names; the underlying values follow declaration order, Green 0 to Gray 5.
 */
namespace briberia.Models
{
    public enum DashboardColor
    {
        Green,
        Yellow,
        Red,
        DarkBlue,
        Orange,
        Gray
    }
}
