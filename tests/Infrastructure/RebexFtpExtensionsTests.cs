/*
 * Tests the FileExists2, FileExists2Async and GetCurrentDirectoryAsync extensions on Rebex clients
 * against live servers. The FTP case starts an in-process FubarDev server on a free loopback port,
 * with anonymous login, serving a temporary directory. The SFTP case needs an external server and
 * is skipped without one. The last case points both clients at a port nobody listens on.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using FubarDev.FtpServer;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;
using Motoscan.Infrastructure.Services;
using Rebex.Net;
using Xunit;

public class RebexFtpExtensionsTests
{
    [Fact]
    public async Task FileExists2FindsAFileOnAnFtpServerAndNotAMissingOne()
    {
        // The served root holds one file, so data.txt exists and missing.txt does not.
        var root = Directory.CreateTempSubdirectory("ftp-test").FullName;
        File.WriteAllText(Path.Combine(root, "data.txt"), "1;2;3");
        int port = FreePort();
        var services = new ServiceCollection();
        services.Configure<DotNetFileSystemOptions>(o => o.RootPath = root);
        services.Configure<FtpServerOptions>(o => { o.ServerAddress = "127.0.0.1"; o.Port = port; });
        services.AddFtpServer(b => b.UseDotNetFileSystem().EnableAnonymousAuthentication());
        using var provider = services.BuildServiceProvider();
        var server = provider.GetRequiredService<IFtpServerHost>();
        // The server must be listening before Connect, which runs right after.
        await server.StartAsync(CancellationToken.None);
        var ftp = new Ftp();
        try
        {
            ftp.Connect("127.0.0.1", port);
            ftp.Login("anonymous", "guest@example.com");

            Assert.True(ftp.FileExists2("data.txt"));
            Assert.True(await ftp.FileExists2Async("data.txt"));
            Assert.False(ftp.FileExists2("missing.txt"));
            Assert.False(await ftp.FileExists2Async("missing.txt"));
        }
        finally
        {
            // Cleanup runs even when an assertion fails: disconnect, stop the server, then delete
            // the temporary root together with its file.
            ftp.Disconnect();
            await server.StopAsync(CancellationToken.None);
            Directory.Delete(root, true);
        }
    }

    // tests/Infrastructure/sftp-server.sh starts the SFTP server (.ci/run does, with SFTP_TEST_PORT set).
    [SftpFact]
    public async Task GetCurrentDirectoryAsyncGivesTheSftpUsersHome()
    {
        var sftp = new Sftp();
        // The port comes from SFTP_TEST_PORT and falls back to 2222, the port the skip message
        // names.
        sftp.Connect("127.0.0.1", int.Parse(Environment.GetEnvironmentVariable("SFTP_TEST_PORT") ?? "2222"));
        sftp.Login("sftptest", "sftptest");
        try
        {
            Assert.Equal("/home/sftptest", await sftp.GetCurrentDirectoryAsync());
        }
        finally
        {
            sftp.Disconnect();
        }
    }

    [Fact]
    public async Task ARefusedConnectionFindsNoFileAndNoDirectory()
    {
        int port = FreePort();
        var ftp = new Ftp();
        // Nothing listens on the free port, so Connect throws, and the extensions are expected to
        // return false on the unconnected client instead of throwing.
        Assert.ThrowsAny<Exception>(() => ftp.Connect("127.0.0.1", port));
        Assert.False(ftp.FileExists2("data.txt"));
        Assert.False(await ftp.FileExists2Async("data.txt"));

        var sftp = new Sftp();
        sftp.Connect("127.0.0.1", port);
        // Here only Login and GetCurrentDirectoryAsync are expected to throw.
        Assert.ThrowsAny<Exception>(() => sftp.Login("sftptest", "sftptest"));
        await Assert.ThrowsAnyAsync<Exception>(() => sftp.GetCurrentDirectoryAsync());
    }

    /// <summary>
    /// Binds a listener to port 0 so the OS picks a free port, reads that port, then releases it
    /// for the server or client to use.
    /// </summary>
    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Runs the test when SFTP_TEST_PORT is set or CI is "true", and marks it skipped otherwise.
    /// </summary>
    private sealed class SftpFactAttribute : FactAttribute
    {
        public SftpFactAttribute()
        {
            if (Environment.GetEnvironmentVariable("SFTP_TEST_PORT") == null && Environment.GetEnvironmentVariable("CI") != "true")
                Skip = "No SFTP server: run tests/Infrastructure/sftp-server.sh and set SFTP_TEST_PORT=2222.";
        }
    }
}
