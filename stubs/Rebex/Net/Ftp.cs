// Stands in for Rebex.Net.Ftp (paid Rebex library): the members the app calls, done through FluentFTP.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using FluentFTP;
using Rebex.IO;

namespace Rebex.Net
{
    public class Ftp : IFtp
    {
        private readonly FtpClient _client = new FtpClient();

        public int Timeout
        {
            get { return _client.Config.ReadTimeout; }
            set
            {
                _client.Config.ConnectTimeout = value;
                _client.Config.ReadTimeout = value;
                _client.Config.DataConnectionConnectTimeout = value;
                _client.Config.DataConnectionReadTimeout = value;
            }
        }

        public FtpTransferType TransferType
        {
            get { return _client.Config.DownloadDataType == FtpDataType.ASCII ? FtpTransferType.Ascii : FtpTransferType.Binary; }
            set
            {
                var type = value == FtpTransferType.Ascii ? FtpDataType.ASCII : FtpDataType.Binary;
                _client.Config.DownloadDataType = type;
                _client.Config.UploadDataType = type;
            }
        }

        public bool IsConnected
        {
            get { return _client.IsConnected; }
        }

        // Rebex connects and logs in as two steps, FluentFTP in one: Connect checks that the server
        // takes the connection, Login opens the FTP session.
        public void Connect(string serverName, int serverPort)
        {
            Run(() =>
            {
                using (var probe = new TcpClient())
                using (var timeout = new CancellationTokenSource(Timeout))
                    probe.ConnectAsync(serverName, serverPort, timeout.Token).AsTask().GetAwaiter().GetResult();
                _client.Host = serverName;
                _client.Port = serverPort;
            });
        }

        public Task ConnectAsync(string serverName, int serverPort)
        {
            return Task.Run(() => Connect(serverName, serverPort));
        }

        public void Login(string userName, string password)
        {
            Run(() =>
            {
                _client.Credentials = new NetworkCredential(userName, password);
                _client.Connect();
            });
        }

        public Task LoginAsync(string userName, string password)
        {
            return Task.Run(() => Login(userName, password));
        }

        public bool DirectoryExists(string remotePath)
        {
            return Run(() => _client.DirectoryExists(remotePath));
        }

        public Task CreateDirectoryAsync(string remotePath)
        {
            return Task.Run(() => Run(() => _client.CreateDirectory(remotePath, false)));
        }

        public void ChangeDirectory(string remotePath)
        {
            Run(() => _client.SetWorkingDirectory(remotePath));
        }

        public Task ChangeDirectoryAsync(string remotePath)
        {
            return Task.Run(() => ChangeDirectory(remotePath));
        }

        public Task DeleteAsync(FileSet set)
        {
            // Deletes only the one remote path given as the set's BasePath, with no pattern
            // matching and no recursion, unlike Rebex's Delete(FileSet), which deletes every file
            // and directory the set selects.
            return Task.Run(() => Run(() => _client.DeleteFile(set.BasePath)));
        }

        public Task<long> PutFileAsync(Stream sourceStream, string remotePath)
        {
            return Task.Run(() => Run(() =>
            {
                long start = sourceStream.Position;
                if (_client.UploadStream(sourceStream, remotePath, FtpRemoteExists.Overwrite) == FtpStatus.Failed)
                    throw new FtpException("Could not upload " + remotePath + ".", null);
                return sourceStream.Position - start;
            }));
        }

        public long GetFileLength(string remotePath)
        {
            long length = Run(() => _client.GetFileSize(remotePath, -1));
            if (length < 0)
                throw new FtpException("File " + remotePath + " not found.", null);
            return length;
        }

        public Task<long> GetFileLengthAsync(string remotePath, object state)
        {
            return Task.Run(() => GetFileLength(remotePath));
        }

        public DateTime GetFileDateTime(string remotePath)
        {
            return Run(() => _client.GetModifiedTime(remotePath));
        }

        public long GetFile(string remotePath, string localPath, long remoteOffset, long localOffset)
        {
            return Run(() =>
            {
                using (Stream remote = _client.OpenRead(remotePath, _client.Config.DownloadDataType, remoteOffset, true))
                using (var local = new FileStream(localPath, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    local.Position = localOffset;
                    remote.CopyTo(local);
                    return local.Position - localOffset;
                }
            });
        }

        public void Disconnect()
        {
            Run(() => _client.Disconnect());
        }

        public Task DisconnectAsync()
        {
            return Task.Run(() => Disconnect());
        }

        private static void Run(Action action)
        {
            Run(() =>
            {
                action();
                return true;
            });
        }

        private static T Run<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (Exception ex) when (!(ex is FtpException))
            {
                throw new FtpException(ex.Message, ex);
            }
        }
    }
}
