/*
 * Checks for and downloads a fixed SQLite database file named MotoScanDB.sqlite from an FTP
 * server, using the Rebex Ftp client. GetDatabaseId connects, logs in, enters the configured
 * directory and turns the remote file's modification time into a version id. DownloadDatabase
 * repeats that session setup, compares the caller's id with the remote timestamp, and fetches the
 * file into a temporary local path only when they differ. Each call opens and closes its own
 * connection. The async methods run the same blocking code on the thread pool.
 */
using Cylario.Core.Interfaces;
using Cylario.Core.Model;
using Motoscan.Infrastructure.Services;
using TalsaVio.Settings.Gateway;
using NLog;
using Rebex.Net;

namespace Motoscan.Services.DataSyncService;

/// <summary>
/// Holds only read-only settings, so concurrent calls share no connection state.
/// </summary>
internal class FtpDatabaseDownloader : IRegistrationDatabaseDownloaderService
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly FTPGatewaySetting _ftpGatewaySetting;

    /// <summary>
    /// Local path that a download overwrites; a failed download deletes it.
    /// </summary>
    private readonly string _temporaryLocalDatabaseFile;

    private readonly IFileStorageWriter _writer;

    public FtpDatabaseDownloader(FTPGatewaySetting ftpGatewaySetting, string temporaryLocalDatabaseFile, IFileStorageWriter writer)
    {
        _ftpGatewaySetting = ftpGatewaySetting;
        _temporaryLocalDatabaseFile = temporaryLocalDatabaseFile;
        this._writer = writer;
    }

    /// <summary>
    /// Name that callers use to identify this downloader.
    /// </summary>
    public string DownloaderName { get; } = "Ftp";


    /// <summary>
    /// Runs the blocking lookup on a pool thread; its exceptions surface when the task is awaited.
    /// </summary>
    public async Task<DatabaseVersionId> GetDatabaseIdAsync()
    {
        return await Task.Run(() =>
        {
            return GetDatabaseId();
        });
    }

    /// <summary>
    /// Retrieves the version id of the database stored on the ftp server.
    /// </summary>
    /// <returns>an id marked as not existing if file does not exist and exception is raised if connect failed or userauthentification failed</returns>
    public DatabaseVersionId GetDatabaseId()
    {
        // The directory gets a trailing slash, so "data" becomes "data/", and the root stays "/".
        string targetDirectory = _ftpGatewaySetting.Directory;
        if (!targetDirectory.EndsWith("/"))
            targetDirectory = targetDirectory + "/";
        Ftp ftp = new Ftp();

        try
        {
            // connect and login to the server
            ftp.Timeout = 1000;
            // Rebex Ftp.Timeout is in milliseconds, so each operation waits about one second.
            // Connect, login and directory failures are each logged and rethrown as distinct
            // service exceptions.
            try
            {
                ftp.Connect(_ftpGatewaySetting.Host, _ftpGatewaySetting.Port);
            }
            catch (Exception excp)
            {
                Logger.Error(excp, "Could not connect to ftp");
                throw new CylarioServiceCouldNotConnectException(_ftpGatewaySetting.Host,
                    "Could not connect to ftp");
            }

            try
            {
                ftp.Login(_ftpGatewaySetting.User, _ftpGatewaySetting.Password);
            }
            catch (Exception excep)
            {
                Logger.Error(excep, "Could not login to ftp");
                throw new CylarioServiceUnauthorizedException(_ftpGatewaySetting.Host,
                    "Could not login to ftp");
            }

            try
            {
                // The root directory needs no change after login.
                if (targetDirectory != "/")
                    ftp.ChangeDirectory(targetDirectory);
            }
            catch (Exception cexcp)
            {
                Logger.Error(cexcp, "Could not change ftp directory");
                throw new CylarioServiceDestinationDirectoryChangeException(targetDirectory,
                    "Could not change ftp directory");
            }

            // The file's timestamp, written in invariant culture, is the version id. The text is
            // the same on any device locale, so DownloadDatabase can compare it as a string.
            if (ftp.FileExists2("MotoScanDB.sqlite"))
            {
                var datetime = ftp.GetFileDateTime("MotoScanDB.sqlite");
                // The finally block still disconnects before this value reaches the caller.
                return new DatabaseVersionId(datetime.ToString(System.Globalization.CultureInfo.InvariantCulture), true);
            }
        }
        finally
        {
            // Disconnect errors are swallowed so that they cannot replace the returned id or the
            // exception already in flight.
            try
            {
                // always disconnect
                ftp.Disconnect();
                Logger.Debug("Disconnected from ftp");
            }
            catch
            {
            }
        }

        // Reached only when the file is missing: an empty id flagged as not existing.
        return new DatabaseVersionId("", false);
    }


    /// <summary>
    ///     downloads the database from the database settings. Database is downloaded if database changed only.
    ///     id field is used to compare databases. if this field is changed database is overwritten.
    /// </summary>
    public void DownloadDatabase(DatabaseVersionId currentDatabaseId)
    {
        string targetDirectory = _ftpGatewaySetting.Directory;
        if (!targetDirectory.EndsWith("/"))
            targetDirectory = targetDirectory + "/";

        Logger.Info("Downloading database from " + targetDirectory + "MotoScanDB.sqlite");
        Ftp ftp = new Ftp();
        try
        {
            // connect and login to the Ftp
            ftp.Timeout = 1000;
            try
            {
                ftp.Connect(_ftpGatewaySetting.Host, _ftpGatewaySetting.Port);
            }
            catch (Exception excp)
            {
                Logger.Error(excp, "Could not connect to ftp");
                throw new CylarioServiceCouldNotConnectException(_ftpGatewaySetting.Host,
                    "Could not connect to ftp");
            }

            try
            {
                ftp.Login(_ftpGatewaySetting.User, _ftpGatewaySetting.Password);
            }
            catch (Exception excep)
            {
                Logger.Error(excep, "Could not login to ftp");
                throw new CylarioServiceUnauthorizedException(_ftpGatewaySetting.Host,
                    "Could not login to ftp");
            }

            try
            {
                if (targetDirectory != "")
                    ftp.ChangeDirectory(targetDirectory);
            }
            catch (Exception cexcp)
            {
                Logger.Error(cexcp, "Could not change ftp directory");
                throw new CylarioServiceDestinationDirectoryChangeException(_ftpGatewaySetting.Directory,
                    "Could not change ftp directory");
            }

            // A missing remote file is an error here, not a "no version" result as in
            // GetDatabaseId.
            if (ftp.FileExists2("MotoScanDB.sqlite"))
            {
                var filetime = ftp.GetFileDateTime("MotoScanDB.sqlite");
               // Equal timestamps mean the local copy is current, so nothing is transferred and
               // the method returns quietly.
               if(currentDatabaseId.Id != filetime.ToString(System.Globalization.CultureInfo.InvariantCulture)) {
                   
                   
                // download the remote database file with the same name as the local database
              
                    Java.IO.File storedFile = new Java.IO.File(_temporaryLocalDatabaseFile);
                    // The old temporary file is removed first, so a fresh transfer starts from an
                    // empty file.
                    storedFile.Delete();
                    int size = (int)ftp.GetFileLength("MotoScanDB.sqlite");
                    ftp.TransferType = FtpTransferType.Binary;
                    // Offsets 0, 0 start the transfer at the beginning of both the remote and the
                    // local file. The return value is the number of bytes moved.
                    long downloaded = ftp.GetFile("MotoScanDB.sqlite", _temporaryLocalDatabaseFile, 0, 0);
                    // The loop resumes from the byte count reached so far until the total equals
                    // the remote length or a call moves nothing. Example: size 1000, first call
                    // 600; the loop fetches from 600, gets 400, and downloaded becomes 1000, so it
                    // stops.
                    for (long current = downloaded; (downloaded != size) && (current != 0); downloaded += current)
                        current = ftp.GetFile("MotoScanDB.sqlite", _temporaryLocalDatabaseFile, downloaded, downloaded);

                    
                    
                    // A short transfer leaves a partial file. It is deleted so that no truncated
                    // database is left at the temporary path.
                    if (downloaded != size)
                    {
                        Logger.Error("Error downloading database");
                        if (storedFile.Exists())
                            storedFile.Delete();
                        throw new CylarioServiceFileDownloadException(targetDirectory + "MotoScanDB.sqlite",
                            "Could not download database");
                    }
                    else
                    {
                        Logger.Info(targetDirectory + "MotoScanDB.sqlite downloaded");
                   }
               }
            }
            else
            {
                Logger.Error(targetDirectory + "MotoScanDB.sqlite does not exist");
                throw new CylarioServiceFileDoesNotExistException(targetDirectory,
                    targetDirectory + " does not exist");
            }
        }
        catch (Exception exc)
        {
            // FTP protocol errors get their own log entry before the wrapping below.
            if (exc is FtpException ftpException)
            {
                Logger.Error(ftpException, "Could not download database");
            }

            // Service exceptions, including the ones raised above, pass through unchanged. Every
            // other error becomes a generic download failure.
            if (exc is CylarioServiceException)
            {
                throw;
            }

            throw new CylarioServiceFileDownloadException(targetDirectory + "/MotoScanDB.sqlite",
                "Could not download database");
        }
        finally
        {
            try
            {
                // always disconnect
                ftp.Disconnect();
                Logger.Debug("Disconnected from ftp");
            }
            catch
            {
            }
        }
    }


    /// <summary>
    /// Awaiting this task rethrows the same exceptions as DownloadDatabase.
    /// </summary>
    public async Task DownloadDatabaseAsync(DatabaseVersionId currentDatabaseId)
    {
        await Task.Run(() =>
        {
            DownloadDatabase(currentDatabaseId);
        });

    }
}
