using Cylario.Repositories;

namespace Motoscan.Services.DataSyncService;

/// <summary>
/// Lays out registration collections as the content of an upload file.
/// </summary>
internal interface IFileRegistrationConverter
{
    Task<string> GenerateFileDataAsync(List<RegistrationCollectionDto> registrations);
}
