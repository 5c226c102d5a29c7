/*
 * Reads portal settings through the shared request creator and response parser pair built from the
 * authentication service. Settings come back either as a key-to-value map for everything matching
 * a query, or as a single string value looked up by key.
 */
using briberia.Core.Api;
using briberia.Models.Requests.Settings;
using Flurl;

namespace briberia.Services;

public class SettingsService : ISettingsService
{
    private readonly HttpClient client;
    private readonly RequestCreator requestCreator;
    private readonly ResponseParser responseParser;

    public SettingsService(HttpClient client, IAuthenticationService authenticationService)
    {
        this.client = client;
        this.requestCreator = new RequestCreator(authenticationService);
        this.responseParser = new ResponseParser(authenticationService);
    }

    public async Task<Dictionary<string, string>> GetSettings(GetSettingsRequest reqParams)
    {
        var resource = "portal/settings"
            .SetQueryParams(reqParams)
            .ToString();

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<Dictionary<string, string>>(res);

        return parsedResponse;
    }


    public async Task<string> GetSetting(GetSettingRequest reqParams)
    {
        // The key becomes an encoded path segment, joined to the trailing slash without doubling
        // it. The public properties of reqParams are then added on top as query parameters.
        var resource = "portal/settings/"
            .AppendPathSegment(reqParams.Key)
            .SetQueryParams(reqParams)
            .ToString();

        using var req = requestCreator.Create(HttpMethod.Get, resource);
        var res = await client.SendAsync(req);
        var parsedResponse = await responseParser.Parse<string>(res);

        return parsedResponse;
    }
}
