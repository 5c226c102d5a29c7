/*
 * Async reads of settings: several as a string-to-string dictionary, or one as a string.
 */
using briberia.Models.Requests.Settings;

namespace briberia.Services
{
    public interface ISettingsService
    {
        Task<Dictionary<string, string>> GetSettings(GetSettingsRequest reqParams);
        Task<string> GetSetting(GetSettingRequest reqParams);
    }
}
