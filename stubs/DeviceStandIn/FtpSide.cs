// Stand-in device's FTP side: Debian's pyftpdlib serving one folder with the device's account.
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DeviceStandIn
{
    /// <summary>
    /// Runs "/usr/bin/python3 -m pyftpdlib" on 127.0.0.1 with write access to the given folder.
    /// </summary>
    public sealed class FtpSide : IDisposable
    {
        private readonly Process m_process;

        public FtpSide(StandInDevice device, string folder, int port)
        {
            ProcessStartInfo start = new ProcessStartInfo("/usr/bin/python3",
                string.Format("-m pyftpdlib -i 127.0.0.1 -p {0} -w -d \"{1}\" -u \"{2}\" -P \"{3}\"", port, folder, device.UserName, device.Password));
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            start.RedirectStandardOutput = true;
            m_process = Process.Start(start);
            m_process.ErrorDataReceived += (sender, e) => { };
            m_process.BeginErrorReadLine();
            m_process.BeginOutputReadLine();
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (TcpClient client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, port);
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            Dispose();
            throw new InvalidOperationException("pyftpdlib did not start on port " + port);
        }

        public void Dispose()
        {
            if (false == m_process.HasExited)
            {
                m_process.Kill();
                m_process.WaitForExit();
            }
        }
    }
}
