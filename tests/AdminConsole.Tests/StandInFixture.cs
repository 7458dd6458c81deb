/*
 * StandIn runs a device's StandInServer on a loopback port found by briefly binding port 0, and
 * stops it on Dispose. CameraTestBase pairs a camera StandIn with a scratch folder for each test.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using DeviceStandIn;

namespace Lorvolin.Bus.AdminConsole.Tests
{
    /// <summary>
    /// Starts a stand-in device in-process on a free loopback port.
    /// </summary>
    public sealed class StandIn<TDevice> : IDisposable where TDevice : StandInDevice, new()
    {
        /// <summary>
        /// Field initializers run before the constructor body, so Device already exists when it is
        /// handed to the server.
        /// </summary>
        public readonly TDevice Device = new TDevice();
        public readonly StandInServer Server;
        public readonly IPAddress Address = IPAddress.Loopback;

        public StandIn()
        {
            // A new port is probed for each StandIn, so several devices can run at once.
            Server = new StandInServer(FreePort(), Device);
            Server.Start();
        }

        public int Port
        {
            get { return Server.Port; }
        }

        /// <summary>
        /// Binding port 0 makes the OS pick a free port. The listener is stopped at once so the
        /// server can bind it, and tests also use the result as a port where nothing listens.
        /// </summary>
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    /// <summary>
    /// A stand-in camera and a scratch folder for one test.
    /// </summary>
    public abstract class CameraTestBase : IDisposable
    {
        protected readonly StandIn<CameraStandIn> m_camera = new StandIn<CameraStandIn>();
        protected readonly string m_folder = Path.Combine(Path.GetTempPath(), "CameraTests_" + Guid.NewGuid().ToString("N"));

        protected CameraTestBase()
        {
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            m_camera.Dispose();
            // The delete is recursive, so subclasses may leave files and folders behind.
            Directory.Delete(m_folder, true);
        }
    }
}
