// Stand-in for the cameras, decoders and recorders: starts one device on 127.0.0.1.
// Usage: DeviceStandIn <port> [recorder|decoder|camera]
using System;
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
