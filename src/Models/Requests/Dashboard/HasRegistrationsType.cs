/*
 * Three-valued option, True, False or Ignore, used in dashboard queries.
 */
namespace briberia.Models.Requests.Dashboard
{
    public enum HasRegistrationsType
    {
        True,
        False,
        Ignore
    }
}
