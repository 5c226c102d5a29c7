namespace briberia.Core.Api
{
    public static class QueryParser
    {
    }
}
