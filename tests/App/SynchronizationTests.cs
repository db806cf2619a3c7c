using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Runtime;
using Cylario.Repositories;
using FubarDev.FtpServer;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;
using Motoscan;
using SQLite;
using TalsaVio.Settings.DataLayout;
using TalsaVio.Settings.Gateway;
using Xunit;

/// <summary>The app tests share the stand-in's static state, and the app's uploader gives a server one second: they run alone.</summary>
[CollectionDefinition("App", DisableParallelization = true)]
public class AppCollection { }

/// <summary>The app's synchronization against an FTP server on 127.0.0.1 that the demo configuration's gateway is pointed at.</summary>
[Collection("App")]
public class SynchronizationTests : IDisposable
{
    /// <summary>
    /// The shared prefix of the demo configuration's GUIDs. One appended digit completes a GUID:
    /// Receive + "0" is the menu, and "1" to "4" are its fields.
    /// </summary>
    const string Receive = "c0f1a000-0001-4000-8000-00000000000";
    static readonly string DemoDatabase = Path.Combine(AppContext.BaseDirectory, "Assets", "defaultConfiguration", "MotoScanDB.sqlite");
    readonly string _data = Directory.CreateTempSubdirectory("cylario-sync-").FullName;
    readonly string _ftp = Directory.CreateTempSubdirectory("cylario-ftp-").FullName;
    readonly string _server;
    /// <summary>
    /// The static data directory is saved and restored in Dispose, because the constructor points
    /// it at this test's folder.
    /// </summary>
    readonly string _dataDirectory = Application.DataDirectory;
    readonly ServiceProvider _provider;

    public SynchronizationTests()
    {
        // the app's sync waits on pool threads for its FTP calls and gives the server one second: a pool that
        // grows a thread at a time on a small machine can miss that
        ThreadPool.GetMinThreads(out var workers, out var ports);
        // Math.Max only ever raises the minimum; a higher existing value is kept.
        ThreadPool.SetMinThreads(Math.Max(workers, 16), ports);
        _server = Directory.CreateDirectory(Path.Combine(_ftp, "cylario")).FullName;
        // The port is free when asked for; its listener is stopped before the FTP server binds it.
        int port = FreePort();
        var services = new ServiceCollection();
        // The server root is _ftp. Uploads land in its "cylario" sub folder, created above as
        // _server.
        services.Configure<DotNetFileSystemOptions>(o => o.RootPath = _ftp);
        services.Configure<FtpServerOptions>(o => { o.ServerAddress = "127.0.0.1"; o.Port = port; });
        services.AddFtpServer(b => b.UseDotNetFileSystem().EnableAnonymousAuthentication());
        _provider = services.BuildServiceProvider();
        _provider.GetRequiredService<IFtpServerHost>().StartAsync(CancellationToken.None).Wait();
        // a first session warms the server up: the app's uploader gives it one second
        var ftp = new Rebex.Net.Ftp();
        ftp.Connect("127.0.0.1", port);
        ftp.Login("anonymous", "guest@example.com");
        ftp.Disconnect();

        // the app as it starts, identified as 1001 on the identification screen
        Application.DataDirectory = _data;
        // OnCreate on a new instance sets MotoscanInstance for every later call. It runs after
        // DataDirectory is set, so the app's files go into this test's folder.
        new MotoscanApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate();
        MotoscanApplication.MotoscanInstance.ApplicationInformation.SessionIdentification = "1001";
        // These settings change only the running instance. User and password suit the anonymous
        // authentication the server enables.
        Gateway.Port = port;
        Gateway.User = "anonymous";
        Gateway.Password = "guest@example.com";
        // a sync the earlier tests started ends before this one's (one runs at a time); with nothing to upload this one does no work
        Assert.True(MotoscanApplication.MotoscanInstance.Service.DataSynchronization.ForceDataSynchronization(false, true).Wait(TimeSpan.FromSeconds(30)));
    }

    public void Dispose()
    {
        Application.DataDirectory = _dataDirectory;
        _provider.GetRequiredService<IFtpServerHost>().StopAsync(CancellationToken.None).Wait();
        _provider.Dispose();
        Directory.Delete(_data, true);
        Directory.Delete(_ftp, true);
    }

    static FTPGatewaySetting Gateway => (FTPGatewaySetting)MotoscanApplication.MotoscanInstance.SettingManager.UploadGatewaySetting;

    static RegistrationRepository Repository => MotoscanApplication.MotoscanInstance.MotoscanRepository;

    /// <summary>A finished "Goods receipt" registration as the registration screen saves it, its photo in the photo folder.</summary>
    static void SaveRegistration()
    {
        File.WriteAllBytes(Path.Combine(MotoscanApplication.MotoscanInstance.Folders.PhotoDirectory, "photo1.jpg"), new byte[] { 1, 2, 3 });
        var created = new DateTime(2030, 1, 2, 3, 4, 5);
        var registration = new RegistrationDto { MenuGuid = Receive + "0", CreationDateTime = created };
        foreach (var (field, value) in new[] { ("1", "12345"), ("2", "7"), ("3", "Dock 1"), ("4", "photo1.jpg") })
            registration.FieldValues.Add(new RegistrationFieldValueDto { FieldGuid = Receive + field, Value = value, DisplayValue = value });
        var collection = new RegistrationCollectionDto { MenuGuid = Receive + "0", Finished = true, CreationDateTime = created };
        collection.Registrations.Add(registration);
        Repository.SaveRegistrationCollection(collection);
    }

    /// <summary>The demo lookup database with one more identifier, as the server's MotoScanDB.sqlite.</summary>
    void PutLookupDatabase(string identifier)
    {
        var file = Path.Combine(_server, "MotoScanDB.sqlite");
        File.Copy(DemoDatabase, file, true);
        using var db = new SQLiteConnection(file);
        db.Execute("insert into sys_IdentificationScreen values (?, ?)", identifier, "Server user");
    }

    /// <summary>Swipe to refresh as the main menu runs it; gives the outcome added to the message center.</summary>
    static string Refresh()
    {
        var messages = MotoscanApplication.MotoscanInstance.MessageCenterRepository;
        var count = messages.GetTotalCount();
        // (true, false) are the arguments the main menu's swipe to refresh passes.
        Assert.True(MotoscanApplication.MotoscanInstance.Service.DataSynchronization.ForceDataSynchronization(true, false).Wait(TimeSpan.FromSeconds(10)));
        // The count must grow, so the newest message read next is this sync's outcome and not an
        // earlier one.
        Assert.True(messages.GetTotalCount() > count);
        return messages.GetMessages(1).Single().Text;
    }

    [Fact]
    public void RefreshUploadsTheRegistrationWithItsPhotoMarksItAndReplacesTheLookupDatabase()
    {
        SaveRegistration();
        PutLookupDatabase("2002");
        var outcome = Refresh();

        var dataFile = Assert.Single(Directory.GetFiles(_server, "*.txt"));
        // Identification, Build.Device, the menu's RECEIVE code and a 14-digit time stamp.
        Assert.Matches("^1001_" + Regex.Escape(Build.Device) + @"_RECEIVE_\d{14}\.txt$", Path.GetFileName(dataFile));
        // The menu code, the device, the creation time from SaveRegistration as yyyy-MM-dd
        // HH:mm:ss, then the four field values in field order, ending with Environment.NewLine.
        Assert.Equal("RECEIVE;" + Build.Device + ";2030-01-02 03:04:05;12345;7;Dock 1;photo1.jpg" + Environment.NewLine, File.ReadAllText(dataFile));
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(_server, "photo1.jpg")));
        Assert.True(Repository.SqLiteConnection.Table<RegistrationCollectionDto>().Single().Uploaded);
        Assert.Empty(Repository.GetAllRegistrationCollectionFinishedAndNotUploaded());
        Assert.NotNull(MotoscanApplication.MotoscanInstance.LookupDatabase.GetIdentification("2002"));
        Assert.Equal("Data synchronization done.", outcome);
        // a replacement that is not there keeps the database in place
        MotoscanApplication.MotoscanInstance.LookupDatabase.ReplaceDatabase(Path.Combine(_data, "missing.sqlite"));
        Assert.NotNull(MotoscanApplication.MotoscanInstance.LookupDatabase.GetIdentification("2002"));
    }

    [Fact]
    public void ARefusedConnectionIsReportedAndTheRegistrationWaits()
    {
        SaveRegistration();
        // A newly picked free port has no listener, so the connection is refused.
        Gateway.Port = FreePort();
        Assert.Equal("Could not connect to ftp host 127.0.0.1.", Refresh());
        Assert.Single(Repository.GetAllRegistrationCollectionFinishedAndNotUploaded());
    }

    [Fact]
    public void AFileThatAlreadyExistsOnTheServerIsKeptAndReported()
    {
        SaveRegistration();
        // A static layout fixes the name. The upload prefixes the identification, giving
        // 1001_receipt.txt, which the server already holds.
        Gateway.FileNameLayout = new List<ILayoutColumnSetting> { new StaticTextColumnSetting { Text = "receipt.txt" } };
        File.WriteAllText(Path.Combine(_server, "1001_receipt.txt"), "earlier");
        Assert.Contains("does already exist on ftp Server", Refresh());
        Assert.Equal("earlier", File.ReadAllText(Path.Combine(_server, "1001_receipt.txt")));
        Assert.Single(Repository.GetAllRegistrationCollectionFinishedAndNotUploaded());
    }

    [Fact]
    public void WithNoRegistrationNothingIsUploaded()
    {
        Assert.Equal("Data synchronization done.", Refresh());
        Assert.Empty(Directory.GetFiles(_server));
    }

    [Fact]
    public void AnUnchangedDatabaseIsNotDownloadedAgain()
    {
        PutLookupDatabase("2002");
        Refresh();
        var serverDatabase = Path.Combine(_server, "MotoScanDB.sqlite");
        var fileTime = File.GetLastWriteTimeUtc(serverDatabase);
        PutLookupDatabase("3003");
        // The old write time makes the changed server file look unchanged. 3003 staying unknown
        // shows the download decision rests on that time.
        File.SetLastWriteTimeUtc(serverDatabase, fileTime);
        Refresh();

        Assert.NotNull(MotoscanApplication.MotoscanInstance.LookupDatabase.GetIdentification("2002"));
        Assert.Null(MotoscanApplication.MotoscanInstance.LookupDatabase.GetIdentification("3003"));
    }

    static int FreePort()
    {
        // Port 0 lets the system choose. Nothing reserves the port after Stop.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
