/*
 * Checks the preference classes over the app's default shared preferences. Values written under
 * one culture are read back after a simulated restart under another, and a fresh data folder gives
 * the defaults. OnCleanDevice gives each test its own temporary data folder and restores the
 * global data directory and culture afterwards. Start must run after Application.DataDirectory is
 * set, because the preferences it wraps are looked up from that directory.
 */
using System;
using System.Globalization;
using System.IO;
using Android.App;
using AndroidX.Preference;
using Cylario.Preferences;
using Motoscan.Preferences;
using Xunit;

[Collection("App")]
public class PreferencesTests
{
    /// <summary>The preference classes over the app's default preferences, as Motoscan.Preferences.Motoscan makes them at start.</summary>
    static (Account, ConfigurationInformation, Logging, RFIDSettings, CommunicationService) Start()
    {
        var context = Application.Context;
        // All five classes share one preferences object and one editor, so a value written through
        // any of them lands in the same store.
        var preferences = PreferenceManager.GetDefaultSharedPreferences(context);
        var editor = preferences.Edit();
        return (new Account(context, preferences, editor), new ConfigurationInformation(context, preferences, editor),
            new Logging(context, preferences, editor), new RFIDSettings(context, preferences, editor),
            new CommunicationService(context, preferences, editor));
    }

    /// <summary>Runs the test on a data folder of its own and removes it afterwards.</summary>
    static void OnCleanDevice(Action<string> test)
    {
        var dataDirectory = Application.DataDirectory;
        // The culture is saved because the persist test switches it twice. Restoring it in finally
        // keeps later tests in the collection off de-DE and en-US.
        var culture = CultureInfo.CurrentCulture;
        // The "N" format gives 32 hex digits without hyphens, so every run gets a folder name no
        // other run uses.
        var folder = Path.Combine(Path.GetTempPath(), "cylario-prefs-" + Guid.NewGuid().ToString("N"));
        try
        {
            test(folder);
        }
        finally
        {
            Application.DataDirectory = dataDirectory;
            CultureInfo.CurrentCulture = culture;
            // After a finished persist test only the "-restarted" folder exists; after a failure
            // midway either one may. Both are checked and deleted recursively.
            foreach (var f in new[] { folder, folder + "-restarted" })
                if (Directory.Exists(f)) Directory.Delete(f, true);
        }
    }

    [Fact]
    public void PreferencesPersistAcrossARestart()
    {
        OnCleanDevice(folder =>
        {
            // The 789 milliseconds mean the stored form must keep sub-second precision for the
            // equality at the end to hold.
            var expiry = new DateTime(2031, 2, 3, 4, 5, 6, 789);
            var lastSync = new DateTime(2030, 12, 24, 18, 30, 0);
            Application.DataDirectory = folder;
            // Values are written under de-DE and read under en-US. A date stored as "03.02.2031"
            // through the current culture would not come back as 3 February under en-US, so the
            // assertions require a stored form that does not depend on culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            var (account, configuration, logging, rfid, service) = Start();
            account.User = "anna";
            account.LoggedIn = true;
            account.CylarioAccountType = AccountType.Trial;
            account.CylarioTrialExpireDateTime = expiry;
            configuration.CurrentGuid = "cfg-1";
            configuration.Pin = "1234";
            configuration.SynchronizationPin = "9876";
            configuration.Pending = true;
            logging.Enabled = true;
            logging.ConfigurationId = "log-7";
            rfid.Enabled = true;
            // 270 differs from the default of 200, so a value that was lost would show as 200
            // instead of passing unnoticed.
            rfid.TransmitPowerLevel = 270;
            service.IsUploadingData = true;
            service.RecordsUploaded = 12;
            service.LastSynchronizationDateTime = lastSync;

            // a restart: the stand-in holds one preferences object per file in memory, so the stored data folder
            // is read again under a new path by a new set of preference classes
            Directory.Move(folder, folder + "-restarted");
            Application.DataDirectory = folder + "-restarted";
            CultureInfo.CurrentCulture = new CultureInfo("en-US"); // and the device's language changed
            (account, configuration, logging, rfid, service) = Start();

            // Assert.Equal compares the value tuples element by element, so one assertion checks
            // four properties.
            Assert.Equal(("anna", true, AccountType.Trial, expiry), (account.User, account.LoggedIn, account.CylarioAccountType, account.CylarioTrialExpireDateTime));
            Assert.Equal(("cfg-1", "1234", "9876", true), (configuration.CurrentGuid, configuration.Pin, configuration.SynchronizationPin, configuration.Pending));
            Assert.Equal((true, "log-7", true, 270), (logging.Enabled, logging.ConfigurationId, rfid.Enabled, rfid.TransmitPowerLevel));
            Assert.Equal((true, 12, lastSync), (service.IsUploadingData, service.RecordsUploaded, service.LastSynchronizationDateTime));
        });
    }

    [Fact]
    public void NewDeviceGivesDefaultsAndALoggedOutAccountIsDemo()
    {
        OnCleanDevice(folder =>
        {
            Application.DataDirectory = folder;
            var (account, configuration, logging, rfid, service) = Start();

            // A new folder gives an empty user, logged out, Demo and DateTime.MinValue as the
            // expiry.
            Assert.Equal(("", false, AccountType.Demo, DateTime.MinValue), (account.User, account.LoggedIn, account.CylarioAccountType, account.CylarioTrialExpireDateTime));
            Assert.Equal(("", false, false, 200), (configuration.Pin, logging.Enabled, rfid.Enabled, rfid.TransmitPowerLevel));
            Assert.Null(service.LastSynchronizationDateTime);

            // a licensed account counts as demo while nobody is logged in
            account.CylarioAccountType = AccountType.Licensed;
            // The getter reports Demo while LoggedIn is false, yet after login it gives Licensed.
            // So the setter kept the stored value, and only the reading depends on the login
            // state.
            Assert.Equal(AccountType.Demo, account.CylarioAccountType);
            account.LoggedIn = true;
            Assert.Equal(AccountType.Licensed, account.CylarioAccountType);

            service.LastSynchronizationDateTime = DateTime.Now;
            // Setting null after a real date must clear it, not leave the earlier date readable.
            service.LastSynchronizationDateTime = null;
            Assert.Null(service.LastSynchronizationDateTime);
        });
    }
}
