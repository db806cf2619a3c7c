// Stands in for Rebex.Net.Sftp (paid Rebex library): the members the FTP helpers call, done through SSH.NET.
using System;
using Renci.SshNet;

namespace Rebex.Net
{
    public class Sftp
    {
        private string _serverName;
        private int _serverPort;
        private SftpClient _client;

        public void Connect(string serverName, int serverPort)
        {
            _serverName = serverName;
            _serverPort = serverPort;
        }

        // SSH.NET authenticates while it connects, so the connection is opened here.
        public void Login(string userName, string password)
        {
            var client = new SftpClient(_serverName, _serverPort, userName, password);
            try
            {
                client.Connect();
            }
            catch
            {
                client.Dispose();
                throw;
            }
            _client = client;
        }

        public string GetCurrentDirectory()
        {
            if (_client == null)
                throw new InvalidOperationException("Not connected.");
            return _client.WorkingDirectory;
        }

        public void Disconnect()
        {
            _client?.Dispose();
            _client = null;
        }
    }
}
