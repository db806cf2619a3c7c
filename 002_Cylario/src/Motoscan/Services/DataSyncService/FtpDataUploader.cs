/*
 * Uploads a set of registrations to an FTP server. The converter first turns all registrations
 * into one text payload. Every photo file named in a photo field is then uploaded, followed by the
 * payload as one UTF-8 file, and local photos are deleted only after that last upload returns.
 * Each single upload opens its own connection, logs in, prepares the target directory, transfers
 * and verifies the bytes, and disconnects in a finally block. A failure at any stage is logged and
 * rethrown as a stage-specific service exception, which stops the whole sequence.
 */
using System.Text;
using Cylario.Core.Interfaces;
using Cylario.Core.Model;
using Motoscan.Infrastructure.Services;
using Cylario.Repositories;
using TalsaVio.Settings;
using TalsaVio.Settings.Field;
using TalsaVio.Settings.Gateway;
using TalsaVio.Settings.Menu;
using NLog;
using Rebex;
using Rebex.Net;

namespace Motoscan.Services.DataSyncService;

internal class FtpDataUploader : IDataUploader
{
    private readonly SettingsManager _settingManager;
    private readonly FTPGatewaySetting _ftpGatewaySetting;
    /// <summary>
    /// Supplies the remote directory for every upload and the file name of the data payload.
    /// </summary>
    private readonly FileDestination _destination;
    private readonly IFileRegistrationConverter _converter;
    /// <summary>
    /// The same list feeds both the converter payload and the photo scan, so photos and data
    /// describe the same registrations.
    /// </summary>
    private readonly List<RegistrationCollectionDto> _registrations;

    public FtpDataUploader(SettingsManager settingManager,FTPGatewaySetting ftpGatewaySetting, FileDestination destination, IFileRegistrationConverter converter, List<RegistrationCollectionDto> registrations)
    {
        _settingManager = settingManager;
        _ftpGatewaySetting = ftpGatewaySetting;
        _destination = destination;
        _converter = converter;
        _registrations = registrations;
    }

    private NLog.Logger Logger = NLog.LogManager.GetLogger("FTP data uploader");
    private readonly string _dataUploaderName = "Ftp";


    public string DataUploaderName
    {
        get { return _dataUploaderName; }
    }


    public async Task<bool> UploadDataAsync()
    {
        // Converted before any upload, so a conversion failure leaves the server and the local
        // photos untouched.
        var data = await _converter.GenerateFileDataAsync(_registrations);
        // Local photo paths collected here are removed only once the data file upload has
        // succeeded.
        List<string> deleteList = new List<string>();
        foreach (RegistrationCollectionDto collection in _registrations)
        {
            foreach (RegistrationDto registration in collection.Registrations)
            {
                foreach (var registrationFieldValue in registration.FieldValues)
                {
                    // Looks up the menu and its field setting for each value, so that only values
                    // of fields configured as photo fields are treated as file lists.
                    IMenuSetting menuSettings = _settingManager.MenuSettings.Find(m => m.MenuGuid.Equals(registration.MenuGuid));
                    IBaseFieldSetting fieldSettings =
                        menuSettings.FieldSettings.Find(x =>
                            x.FieldSettingGuid == registrationFieldValue.FieldGuid);
                    if (fieldSettings is PhotoFieldSetting)
                    {
                        // A photo value is a comma-separated list of names relative to the photo
                        // directory; for example "a.jpg,,b.jpg" gives three entries, and the empty
                        // middle one is skipped below.
                        string[] files = registrationFieldValue.Value.Split(',');
                        foreach (var file in files)
                        {
                            // Fullname of the local file.
                           string completeFile = Path.Combine(MotoscanApplication.MotoscanInstance.Folders.PhotoDirectory, file);
                           Logger.Debug("Prepare to upload photo file {0}", completeFile);
                  
                            if (!string.IsNullOrEmpty(file))
                            {
                                byte[] localfile = System.IO.File.ReadAllBytes(completeFile);
                                var location = new FileDestination()
                                {
                                    FileName = Path.GetFileName(completeFile),
                                    Path = _destination.Path,
                                };
                            // Photos are uploaded with overwrite set, so an existing remote file
                            // of the same name is replaced rather than raising the already-exists
                            // exception.
                            await UploadRegistrationDataAsync(location, localfile, true);
                            deleteList.Add(completeFile);
                        }
                        }

                    
                    }
                }
                }
            }

            // The data file is uploaded without overwrite, so if its name already exists remotely
            // the call throws, the delete loop is not reached and the local photos are kept.
            await UploadRegistrationDataAsync(_destination, System.Text.Encoding.UTF8.GetBytes(data), false);
            foreach (var file in deleteList)
            {
                if (System.IO.File.Exists(file))
                    System.IO.File.Delete(file);
            }
     
        // Returns true only on full success; every failure surfaces as an exception rather than as
        // false.
        return true;
    }

    /// <summary>
    /// Blocking wrapper that runs the async upload on the thread pool and waits, so any failure
    /// arrives wrapped in an AggregateException.
    /// </summary>
    private void UploadRegistrationData(FileDestination fileDestination, byte[] data, bool overwrite)
    {
        Task task = Task.Run(async () =>
        {
            await UploadRegistrationDataAsync(fileDestination, data, overwrite);

        });
        task.Wait();

    }

    private async Task UploadRegistrationDataAsync(FileDestination fileDestination, byte[] data, bool overwrite)
    {
        // The directory always comes from the uploader's own destination; only the file name is
        // taken from the argument. A path with neither a leading nor a trailing slash gets a
        // trailing one: "exports" becomes "exports/", and an empty path becomes "/", which skips
        // the directory change below.
        string filePath = _destination.Path;
        if (!filePath.EndsWith("/") && !filePath.StartsWith("/"))
            filePath = filePath + "/";

        // A new client is created per call, so each photo and the data file use a separate
        // connection and login.
        Ftp ftp = new Ftp();
        try
        {
            try
            {
                ftp.Timeout = 1000;
                await ftp.ConnectAsync(_ftpGatewaySetting.Host, _ftpGatewaySetting.Port);
            }
            catch (Exception e)
            {
                string Message = "Could not connect to ftp host " + _ftpGatewaySetting.Host;
                Logger.Error(e, Message);
                throw new CylarioServiceCouldNotConnectException(_ftpGatewaySetting.Host, Message);
            }

            try
            {
                await ftp.LoginAsync(_ftpGatewaySetting.User, _ftpGatewaySetting.Password);
            }
            catch (Exception e)
            {
                string Message = "Could not login on ftp server " + _ftpGatewaySetting.Host;
                Logger.Error(Message);
                throw new CylarioServiceUnauthorizedException(_ftpGatewaySetting.Host, Message);
            }

            try
            {
                // The directory is created only when the gateway setting asks for a record
                // subdirectory; otherwise it must already exist, or the change below fails.
                if (_ftpGatewaySetting.UploadToRecordSubDirectory)
                {
                    if (!(ftp.DirectoryExists(filePath)))
                        await ftp.CreateDirectoryAsync(filePath);
                }

            }
            catch (Exception e)
            {
                string Message = "Could not create subdirectory folder " + filePath + " on ftp server";
                Logger.Error(Message);
                throw new CylarioServiceDestinationDirectoryCreateException(filePath, Message);
            }

            try
            {
                if (filePath != "/")
                    await ftp.ChangeDirectoryAsync(filePath);
            }
            catch (Exception e)
            {
                string Message = "Could not change to directory " + filePath + " on ftp server";
                Logger.Error(Message);
                throw new CylarioServiceDestinationDirectoryChangeException(filePath, Message);
            }

            // Used only in the success log message.
            string completeFtpPath = filePath + fileDestination.FileName;
            if (overwrite)
            {
                try
                {
                    Logger.Debug("Deleting file {0}", fileDestination.FileName);
                    // The name is resolved relative to the directory changed into above.
                    var isfile = await ftp.FileExists2Async(fileDestination.FileName);
                    if (isfile)
                        await ftp.DeleteAsync(new Rebex.IO.FileSet(fileDestination.FileName));

                }
                catch (Exception e)
                {
                    string Message = "Could not delete file " + fileDestination.FileName +
                                     " on ftp server";
                    Logger.Error(Message);
                    throw new CylarioServiceFileDeleteException(fileDestination.FileName, Message);
                }
            }

            // Checked again after any delete, so with overwrite the upload normally proceeds;
            // without it, an existing file leads to the already-exists exception.
            var fileExists = await ftp.FileExists2Async(fileDestination.FileName);
            if (!fileExists)
            {
                using var ms = new System.IO.MemoryStream(data);
                var dataTransfered = await ftp.PutFileAsync(ms, fileDestination.FileName);
                // PutFileAsync returns the number of bytes sent; any mismatch with the buffer
                // length is treated as a failed upload.
                if (dataTransfered != data.Length)
                {
                    string Message = String.Format(
                        "Transfered data-length is not equal to file length. Local length is {0} and transfered length is {1}",
                            data.Length, dataTransfered);
                    Logger.Error(Message);
                    throw new CylarioServiceFileUploadException(fileDestination.FileName, Message);
                }

                // Confirms that the file is visible on the server after the transfer.
                var fileTransferred = await ftp.FileExists2Async(fileDestination.FileName);
                if (!fileTransferred)
                {
                    string Message = "File " + fileDestination.FileName +
                                     " does not exist on server";
                    Logger.Error(Message);
                    throw new CylarioServiceFileUploadException(fileDestination.FileName, Message);
                }

                Logger.Info(" Ftp upload done. File " + completeFtpPath);
            }
            else if (ftp.IsConnected)
            {
                // Reached when the file exists and the client is still connected.
                string Message = ("File " + filePath + "/" + fileDestination.FileName +
                                                      " does already exist on ftp Server. Motoscan does not allow two files with same file name");
                Logger.Warn(Message);
                throw new CylarioServiceFileAlreadyExistException(filePath + "/" + fileDestination.FileName, Message);
               
            }
            else
            {
                // If the file appears to exist but the connection is gone, this is reported as a
                // connection failure.
                string Message = "Could not connect to ftp host " + _ftpGatewaySetting.Host;
                Logger.Error(Message);
                throw new CylarioServiceCouldNotConnectException(_ftpGatewaySetting.Host, Message);
            }

        }
        finally
        {
            // Disconnect errors are swallowed so they cannot replace an exception already thrown
            // from the try block.
            try
            {
                // always disconnect
                await ftp.DisconnectAsync();
                Logger.Debug("Disconnected from ftp");
            }
            catch
            {
            }
        }

    }
}
