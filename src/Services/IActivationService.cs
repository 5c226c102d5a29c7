/*
 * Async calls to list activations by request, set one activation's device name and activated flag,
 * and remove one by id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using briberia.Models.Activations;

namespace briberia.Services
{
    public interface IActivationService
    {
        Task<List<Activation>> GetActivations(GetActivationsRequest reqParams);
        Task UpdateActivation(int id, string deviceName, bool activated);
        Task RemoveActivation(int id);
    }
}
