/*
 * Reads and writes browser localStorage through JavaScript interop. Every value is stored as a
 * JSON string, so typed values round-trip.
 */
using Microsoft.JSInterop;
using System.Text.Json;
using System.Threading.Tasks;

namespace briberia.Services
{
    public class LocalStorageService : ILocalStorageService
    {
        private IJSRuntime _jsRuntime;

        public LocalStorageService(IJSRuntime jsRuntime)
        {
            _jsRuntime = jsRuntime;
        }
        public async Task<T> GetItem<T>(string key)
        {
            var json = await _jsRuntime.InvokeAsync<string>("localStorage.getItem", key);

            // localStorage.getItem returns null for a missing key, which becomes default(T): for
            // example null for string, 0 for int.
            return json == null
                ? default(T)
                : JsonSerializer.Deserialize<T>(json);
        }

        public async Task SetItem<T>(string key, T value)
        {
            // The value is serialized first, so a string "abc" is stored with its quotes.
            await _jsRuntime.InvokeVoidAsync("localStorage.setItem", key, JsonSerializer.Serialize(value));
        }

        public async Task RemoveItem(string key)
        {
            await _jsRuntime.InvokeVoidAsync("localStorage.removeItem", key);
        }
    }
}
