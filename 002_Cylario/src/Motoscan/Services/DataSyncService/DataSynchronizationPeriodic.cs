using NLog;

namespace Motoscan.Services.DataSyncService;

/// <summary>
/// Synchronizes the registrations and the lookup database with the gateways of the configuration.
/// </summary>
internal class DataSynchronizationPeriodic
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    private static readonly object SyncRoot = new object();

    public void ForceDataSynchronization()
    {
        ForceDataSynchronization(false, false);
    }

    public void ForceDataSynchronization(bool manualSync, bool uploadOnly)
    {
        Logger.Info("Data synchronization forced");
        Task.Run(() => Synchronize(manualSync, uploadOnly));
    }

    private void Synchronize(bool manualSync, bool uploadOnly)
    {
        lock (SyncRoot)
        {
            var service = MotoscanApplication.MotoscanInstance.Service;
            service.IsUploadingData = true;
            try
            {
                Logger.Debug("Synchronizing data, manual {0}, upload only {1}", manualSync, uploadOnly);
            }
            finally
            {
                service.IsUploadingData = false;
            }
        }
    }
}
