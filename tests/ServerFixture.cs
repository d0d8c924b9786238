/*
 * Runs one HTTP server on a loopback port for the tests in the "server" collection, which xUnit
 * builds once and shares among them. The assembly attribute turns off parallel test runs. The
 * server loop runs on a background thread, so it cannot keep the test process alive, and Dispose
 * stops it after the collection's last test.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CYREVIA.Finger.WSRConnection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>
    /// Starts the web service stand-in on a free port of this machine for the tests that need it.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public readonly string Url;
        private readonly WsrServer.WsrServer gServer;

        public ServerFixture()
        {
            // Port 0 lets the system choose a free port; the probe is stopped so the server can
            // bind that same number.
            var _Probe = new TcpListener(IPAddress.Loopback, 0);
            _Probe.Start();
            int _Port = ((IPEndPoint)_Probe.LocalEndpoint).Port;
            _Probe.Stop();
            Url = "http://localhost:" + _Port;
            gServer = new WsrServer.WsrServer(_Port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json"));
            new Thread(gServer.Run) { IsBackground = true }.Start();
        }

        public WsrConnection LoggedIn()
        {
            var _Connection = new WsrConnection(Url);
            Assert.True(_Connection.Login("admin", "1234"));
            return _Connection;
        }

        public void Dispose()
        {
            gServer.Stop();
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
