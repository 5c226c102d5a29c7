/*
 * Maps zero or negative ints to null; e.g. 0 gives null, 7 stays 7.
 */
namespace briberia.Models.Requests
{
    public static class ParameterCreator
    {
        public static int? Create(this int param)
        {
            return param <= 0 ? null : param;
        }
    }
}
