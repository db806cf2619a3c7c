/*
 * The contract for a named uploader whose upload runs asynchronously and yields a bool.
 */
namespace Motoscan.Services.DataSyncService;

internal interface IDataUploader
{
    string DataUploaderName { get; }

    Task<bool> UploadDataAsync();
}
