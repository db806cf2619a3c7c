/*
 * Holds the app's shared state. It wraps the default SharedPreferences and one shared editor in
 * per-area preference classes, and creates the repositories and lookup database held in static
 * fields. LoadSettings then prepares folders, copies default configuration assets, picks the demo
 * or account configuration, and cleans up repository data when the configuration changes. It also
 * reads the identification-screen settings that control the logout timer. The logout timer
 * schedules a LogOutTimerTask on a Java Timer and forwards its LogOut event as this class's LogOut
 * event.
 */
using Android.Content;
using AndroidX.Preference;
using Cylario.Repositories;
using Motoscan.Settings;
using Cylario.Utilities;
using TalsaVio.Settings;
using System;
using System.IO;
using Cylario.Preferences;

namespace Motoscan.Preferences
{
    internal class Motoscan
    {
        private readonly Context _context;
        private readonly ISharedPreferences _sharedPreferences;
        private readonly ISharedPreferencesEditor _sharedPreferencesEditor;
        /// <summary>
        /// Static, so LoadSettings calls are serialized across all instances, not just within one.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Static fields: each constructed instance replaces these objects for every instance.
        /// </summary>
        private static RegistrationRepository _motoscanRepository;
        private static CylarioLookupDatabase _lookupDatabase;
        private static MessageCenterRepository _messageCenterRepository;

        private Java.Util.Timer _logoutTimer;
        private bool _logOutTimerEnabled;
        private LogOutTimerTask _logoutTimeTask;

		public MotoScanFolders Folders { get; }
        public DeviceInformation DeviceInformation { get; }
        public ApplicationInformation ApplicationInformation { get; }
        public ConfigurationInformation ConfigurationInformation { get; }
        public Account Account { get; }
        public Logging Logging { get; }
        public CommunicationService Service { get; }
        /// <summary>
        /// Default 5 × 60 × 1000 = 300000 ms, i.e. five minutes. LoadSettings overwrites it when
        /// the identification screen is enabled.
        /// </summary>
        private int _logOutMilliseconds = 5 * 60 * 1000;

        public Motoscan(Context context)
        {
            _context = context;
            _sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(_context);
            // One editor is handed to every wrapper below, so a Commit from any of them also
            // writes changes staged by the others.
            _sharedPreferencesEditor = _sharedPreferences.Edit();


            Folders = new MotoScanFolders(_context);
            DeviceInformation = new DeviceInformation(_context, _sharedPreferences, _sharedPreferencesEditor);
            ApplicationInformation = new ApplicationInformation(_context, _sharedPreferences, _sharedPreferencesEditor);
            ConfigurationInformation = new ConfigurationInformation(_context, _sharedPreferences, _sharedPreferencesEditor);
            Account = new Account(_context, _sharedPreferences, _sharedPreferencesEditor);
            Logging = new Logging(_context, _sharedPreferences, _sharedPreferencesEditor);
            Service = new CommunicationService(_context, _sharedPreferences, _sharedPreferencesEditor);
            RfidSettings = new RFIDSettings(_context, _sharedPreferences, _sharedPreferencesEditor);

            // Created before LoadSettings runs, because it calls CleanUpMenues,
            // CleanupBadReferences and ReplaceDatabase on them.
            _motoscanRepository = new RegistrationRepository(context);
            _messageCenterRepository = new MessageCenterRepository(context);
            _lookupDatabase = new CylarioLookupDatabase(context);

            LoadSettings();


            // The notification counter is reset each time this object is constructed.
            ApplicationInformation.NotificationCounter = 0;


        }
        public SettingsManager SettingManager { get; private set; }



        public RegistrationRepository MotoscanRepository
        {
            get
            {
                return _motoscanRepository;
            }
        }

        public CylarioLookupDatabase LookupDatabase
        {
            get
            {
                return _lookupDatabase;
            }
        }

        /// <summary>
        /// Provides access to the RFID Settings from the global preferences file.
        /// </summary>
        public RFIDSettings RfidSettings { get; private set; }

        public MessageCenterRepository MessageCenterRepository
        {
            get
            {
                return _messageCenterRepository;
            }
        }

        /// <summary>
        /// Does nothing unless LoadSettings enabled the timeout. StopLogoutTimer runs first so only
        /// one logout task is pending at a time.
        /// </summary>
        public void StartLogoutTimer()
        {
            if (!_logOutTimerEnabled)
            {
                return;
            }

            StopLogoutTimer();

            if (_logoutTimer == null)
            {
                // StopLogoutTimer has just set _logoutTimer to null, so a fresh Timer is created
                // here.
                _logoutTimer = new Java.Util.Timer();
            }

            _logoutTimeTask = new LogOutTimerTask();
            _logoutTimeTask.LogOut += LogoutTimeTask_LogOut;

            // One-shot delay in milliseconds. Java Timer runs the task on its own background
            // thread, so LogOut handlers are not called on the UI thread.
            _logoutTimer.Schedule(_logoutTimeTask, _logOutMilliseconds);
        }

        private void LogoutTimeTask_LogOut(object sender, EventArgs e)
        {
            LogOut?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler LogOut;



        public void StopLogoutTimer()
        {
            if (!_logOutTimerEnabled)
            {
                return;
            }

            // Finish the old logout task...

            if (_logoutTimer != null)
            {
                // Unsubscribes before cancelling so the old task can no longer raise LogOut
                // through this object. Cancel discards the timer's scheduled task.
                _logoutTimeTask.LogOut -= LogoutTimeTask_LogOut;
                _logoutTimer.Cancel();
                _logoutTimer.Dispose();
                _logoutTimer = null;
            }
        }

        /// <summary>
        /// Does nothing when no timer is running, so a reset never starts a timer that was not
        /// already started.
        /// </summary>
        public void ResetLogoutTimer()
        {
            if (_logoutTimer == null)
            {
                return;
            }

            StopLogoutTimer();
            StartLogoutTimer();
        }


        /// <summary>
        /// Must run after the wrappers and repositories exist.
        /// </summary>
        public void LoadSettings()
        {
            lock (SyncRoot)
            {
                // create the data folder for the configuration file
                if (!Directory.Exists(Folders.ConfigurationDirectory))
                {
                    Directory.CreateDirectory(Folders.ConfigurationDirectory);
                }

                if (!Directory.Exists(Folders.IconFolder))
                {
                    Directory.CreateDirectory(Folders.IconFolder);
                }

                if (!Directory.Exists(Folders.ConfigurationDemoDirectory))
                {
                    Directory.CreateDirectory(Folders.ConfigurationDemoDirectory);
                }

                if (!Directory.Exists(Folders.ConfigurationDemoIconDirectory))
                {
                    Directory.CreateDirectory(Folders.ConfigurationDemoIconDirectory);
                }

                DirectoryInfo demoIconFolder = new DirectoryInfo(Folders.ConfigurationDemoIconDirectory);

                //copy Icons over
                AssetFolderSynchronizer.Synchronize("defaultConfiguration", Folders.ConfigurationDemoDirectory);
                // Copies the bundled default configuration and its menu icons from assets into the
                // demo folders.
                AssetFolderSynchronizer.Synchronize("defaultConfiguration/MenuIcon", Folders.ConfigurationDemoIconDirectory);



                // Falls back to the demo configuration when the user is not logged in, the account
                // configuration file is missing, or a demo account has a demo file. It then forces
                // the account to logged-out demo mode.
                if (!Account.LoggedIn || !File.Exists(Folders.ConfigurationFile) || (Account.CylarioAccountType == AccountType.Demo && File.Exists(Folders.ConfigurationDemoFile)))
                {
                    SettingManager = SettingsManagerFactory.GetSettingsManager(SettingsManager.DeviceOs.Android);
                    SettingManager.LoadDeviceConfig(Folders.ConfigurationDemoFile, "000000");
                    _motoscanRepository.CleanUpMenues(SettingManager.MenuSettings);
                    _motoscanRepository.CleanupBadReferences();
                    Account.LoggedIn = false;
                    Account.CylarioAccountType = AccountType.Demo;
                }
                else
                {
                    SettingManager = SettingsManagerFactory.GetSettingsManager(SettingsManager.DeviceOs.Android);
                    // Opens the account's configuration with the PIN stored in
                    // ConfigurationInformation.
                    SettingManager.LoadDeviceConfig(Folders.ConfigurationFile, ConfigurationInformation.Pin);
                }


                if (Account.CylarioAccountType == AccountType.Demo || Account.CylarioAccountType == AccountType.Trial)
                {
                    // Demo and Trial accounts both use the lookup database shipped with the demo
                    // configuration.
                    _lookupDatabase.ReplaceDatabase(Folders.ConfigurationDemoLookupDbFile);
                }

                // On first run no GUID is stored yet, so the current one is adopted and the
                // cleanup below is skipped.
                if (ConfigurationInformation.CurrentGuid == "")
                {
                    ConfigurationInformation.CurrentGuid = SettingManager.GeneralSetting.ConfigGuid;
                }

                // A different configuration GUID means the menus changed, so stale menu entries
                // and references are cleaned from the repository.
                if (ConfigurationInformation.CurrentGuid != SettingManager.GeneralSetting.ConfigGuid)
                {
                    _motoscanRepository.CleanUpMenues(SettingManager.MenuSettings);
                    _motoscanRepository.CleanupBadReferences();
                }

                ConfigurationInformation.CurrentGuid = SettingManager.GeneralSetting.ConfigGuid;

                if (LookupDatabase.GetSysSettings().EnableIdentificationScreen)
                {
                    _logOutTimerEnabled = LookupDatabase.GetSysSettings().EnableIdentificationScreenTimeout;
                    // Timeout is stored in minutes; e.g. 10 becomes 10 × 60 × 1000 = 600000 ms.
                    _logOutMilliseconds = LookupDatabase.GetSysSettings().IdentificationScreenTimeout * 60 * 1000;
                }
                else
                {
                    // When the identification screen is off, the session identity is cleared and
                    // _logOutTimerEnabled keeps its earlier value.
                    ApplicationInformation.SessionIdentification = "";
                    ApplicationInformation.SessionDescription = "";
                }
            }
        }
    }

    /// <summary>
    /// Timer task whose Run, called on the Java Timer thread, raises LogOut for Motoscan to
    /// forward.
    /// </summary>
    public class LogOutTimerTask : Java.Util.TimerTask
    {
        public override void Run()
        {
            LogOut?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler LogOut;
    }
}
