// Stand-in for the cameras, decoders and recorders: starts one device on 127.0.0.1.
// Usage: DeviceStandIn <port> [recorder|decoder|camera] [<camera's FTP port>]
using System;
using System.IO;
using System.Threading;

namespace DeviceStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0 < args.Length ? int.Parse(args[0]) : 8080;
            string kind = 1 < args.Length ? args[1] : "recorder";
            StandInDevice device;
            switch (kind)
            {
                case "recorder":
                    device = new RecorderStandIn();
                    break;
                case "decoder":
                    device = new DecoderStandIn();
                    break;
                case "camera":
                    device = new CameraStandIn();
                    if (2 < args.Length)
                    {
                        // The camera's drives as its log download reads them: A:/log, B:/log, and C:
                        // with its .fatal.log.
                        string folder = Path.Combine(Path.GetTempPath(), "DeviceStandIn_ftp_" + args[2]);
                        foreach (string drive in new[] { "A/log", "B/log", "C" })
                        {
                            Directory.CreateDirectory(Path.Combine(folder, drive));
                        }
                        if (false == File.Exists(Path.Combine(folder, "C", ".fatal.log")))
                        {
                            File.WriteAllText(Path.Combine(folder, "C", ".fatal.log"), string.Empty);
                        }
                        new FtpSide(device, folder, int.Parse(args[2]));
                        Console.WriteLine("camera FTP side on ftp://127.0.0.1:{0}/ serving {1}", args[2], folder);
                    }
                    break;
                default:
                    Console.Error.WriteLine("unknown device kind: " + kind);
                    return 2;
            }
            using (StandInServer server = new StandInServer(port, device))
            {
                server.Start();
                Console.WriteLine("{0} stand-in on http://127.0.0.1:{1}/ (account {2}/{3}); Ctrl+C ends it", kind, port, device.UserName, device.Password);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
