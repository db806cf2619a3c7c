using Cylario.Repositories;
using Newtonsoft.Json;

namespace Motoscan.Services.DataSyncService;

/// <summary>
/// Lays out registration collections as JSON (the Json data layout has no columns): the collections with their
/// registrations and field values.
/// </summary>
internal class JsonFileRegistrationConverter : IFileRegistrationConverter
{
    public Task<string> GenerateFileDataAsync(List<RegistrationCollectionDto> registrations)
    {
        var settings = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
        return Task.FromResult(JsonConvert.SerializeObject(registrations, settings));
    }
}
