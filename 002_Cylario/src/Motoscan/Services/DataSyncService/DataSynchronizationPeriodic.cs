using Android.OS;
using Cylario.Core.Model;
using Cylario.Repositories;
using Cylario.Services;
using Motoscan.Infrastructure.Services;
using NLog;
using TalsaVio.Settings.DataLayout;
using TalsaVio.Settings.Gateway;

namespace Motoscan.Services.DataSyncService;

/// <summary>
/// Synchronizes the registrations and the lookup database with the gateways of the configuration: when forced,
/// and when the upload gateway's sync interval has passed since the last run.
/// </summary>
internal class DataSynchronizationPeriodic
{
    private const string LookupDatabaseFileName = "MotoScanDB.sqlite";
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    private static readonly object SyncRoot = new object();
    private static Timer _timer;
    private DateTime _lastRun = DateTime.Now;

    public DataSynchronizationPeriodic()
    {
        // one timer for the running app: each minute it checks whether the sync interval has passed
        _timer?.Dispose();
        _timer = new Timer(_ => SynchronizeWhenDue(), null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
    }

    public Task ForceDataSynchronization()
    {
        return ForceDataSynchronization(false, false);
    }

    /// <summary>Starts a synchronization in the background; the task ends with it.</summary>
    public Task ForceDataSynchronization(bool manualSync, bool uploadOnly)
    {
        Logger.Info("Data synchronization forced");
        return Task.Run(() => Synchronize(manualSync, uploadOnly));
    }

    private void SynchronizeWhenDue()
    {
        var gateway = MotoscanApplication.MotoscanInstance?.SettingManager?.UploadGatewaySetting;
        if (gateway != null && DateTime.Now >= _lastRun.AddMinutes(gateway.SyncIntervalMinutes))
        {
            _lastRun = DateTime.Now;
            Task.Run(() => Synchronize(false, false));
        }
    }

    private void Synchronize(bool manualSync, bool uploadOnly)
    {
        lock (SyncRoot)
        {
            var motoscan = MotoscanApplication.MotoscanInstance;
            var messageCenter = new MessageCenter(Android.App.Application.Context, motoscan.MessageCenterRepository);
            motoscan.Service.IsUploadingData = true;
            try
            {
                Logger.Debug("Synchronizing data, manual {0}, upload only {1}", manualSync, uploadOnly);
                if (motoscan.SettingManager.UploadGatewaySetting is FTPGatewaySetting uploadGateway)
                {
                    UploadRegistrations(motoscan, uploadGateway);
                }

                if (!uploadOnly && motoscan.SettingManager.DatabaseGatewaySetting is FTPGatewaySetting databaseGateway)
                {
                    DownloadLookupDatabase(motoscan, databaseGateway);
                }

                motoscan.Service.LastSynchronizationDateTime = DateTime.Now;
                if (manualSync)
                {
                    messageCenter.AddMessage("Synchronization", "Data synchronization done", MessageLevel.Information);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "Data synchronization failed");
                messageCenter.AddMessage("Synchronization", e.Message, MessageLevel.Error);
            }
            finally
            {
                _lastRun = DateTime.Now;
                motoscan.Service.IsUploadingData = false;
            }
        }
    }

    /// <summary>
    /// Uploads the finished, not uploaded collections of each menu as one file, laid out by the menu's layout and
    /// named by the gateway's file name layout, with their photos, and marks them uploaded.
    /// </summary>
    private static void UploadRegistrations(Motoscan.Preferences.Motoscan motoscan, FTPGatewaySetting gateway)
    {
        var collections = motoscan.MotoscanRepository.GetAllRegistrationCollectionFinishedAndNotUploaded();
        foreach (var menu in motoscan.SettingManager.MenuSettings)
        {
            var menuCollections = collections.FindAll(c => c.MenuGuid == menu.MenuGuid);
            if (menuCollections.Count == 0)
            {
                continue;
            }

            IFileRegistrationConverter converter = menu.LayoutSetting is JsonDataLayoutSetting
                ? new JsonFileRegistrationConverter()
                : new TextFileRegistrationConverter(menu, Build.Device);
            var destination = DestinationFactory.CreateFileDestination(Build.Device, motoscan.ApplicationInformation.SessionIdentification,
                gateway.Directory, "/", menu.Identifier, gateway.UploadToRecordSubDirectory, gateway.FileNameLayout);
            new FtpDataUploader(motoscan.SettingManager, gateway, destination, converter, menuCollections).UploadDataAsync().GetAwaiter().GetResult();

            motoscan.MotoscanRepository.MarkRegistrationCollectionsUploaded(menuCollections);
            motoscan.Service.RecordsUploaded += menuCollections.Sum(c => c.Registrations.Count);
        }
    }

    /// <summary>
    /// Downloads the lookup database from the gateway when the id of the server's file differs from the stored one,
    /// and puts it in place.
    /// </summary>
    private static void DownloadLookupDatabase(Motoscan.Preferences.Motoscan motoscan, FTPGatewaySetting gateway)
    {
        var lookupDatabase = motoscan.LookupDatabase;
        var temporaryFile = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, LookupDatabaseFileName);
        var downloader = new FtpDatabaseDownloader(gateway, temporaryFile, null);
        var serverId = downloader.GetDatabaseId();
        if (!serverId.HasValue || serverId.Id == lookupDatabase.LookupDatabaseVersionId)
        {
            return;
        }

        downloader.DownloadDatabase(new DatabaseVersionId(lookupDatabase.LookupDatabaseVersionId));
        if (File.Exists(temporaryFile))
        {
            lookupDatabase.ReplaceDatabase(temporaryFile);
            lookupDatabase.LookupDatabaseVersionId = serverId.Id;
            Logger.Info("Lookup database {0} put in place", serverId.Id);
        }
    }
}
