using System;
using Logistream.Integration.MobileCam.Interaction.Frames;
using Melbevik.Integration.MobileCam.Alvezo.Managed;

namespace MobileCamPluginClientExample
{
    /// <summary>
    /// Does the media plug-in host's part for MobileCamPluginClient: points it at a video server, starts the stream of a device
    /// and prints each frame and camera event that arrives. Needs cert.pfx beside the program. Runs until standard input ends.
    /// Usage: MobileCamPluginClientExample.exe address port deviceId [plain]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 3 || !int.TryParse(args[1], out var port))
            {
                Console.Error.WriteLine("Usage: MobileCamPluginClientExample.exe <video server address> <port> <device id> [plain]");
                return 2;
            }

            using (var pluginClient = new MobileCamPluginClient())
            {
                var videoClient = pluginClient.MobileCamVideoClient;
                videoClient.RemoteTcpAddress = args[0];
                videoClient.RemoteTcpPort = port;
                if (!pluginClient.CheckAddressAndPort())
                {
                    Console.Error.WriteLine($"Wrong video server address or port: {args[0]}:{args[1]}");
                    return 2;
                }

                pluginClient.DeviceId = args[2];
                pluginClient.ErrorEvent += (s, e) => Console.WriteLine($"Error: {e.GetException().Message}");
                videoClient.ErrorEvent += (s, e) => Console.WriteLine($"Error: {e.GetException().Message}");
                videoClient.CameraConnectedEvent += (s, e) => Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} Camera connected: {e.DeviceId}");
                videoClient.CameraDisconnectedEvent += (s, e) => Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} Camera disconnected: {e.DeviceId}");
                videoClient.NewDataPacketEvent += (s, e) => Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} Frame {Describe(e.Frame)} (device {e.DeviceId})");

                if (args.Length > 3 && args[3] == "plain")
                    videoClient.UseEncryption = false; // restarts the connection without TLS
                else
                    videoClient.Start();
                pluginClient.StartStream();
                Console.WriteLine($"Streaming device {pluginClient.DeviceId} from {args[0]}:{port}; end standard input to stop.");

                while (Console.ReadLine() != null)
                {
                }

                pluginClient.StopStream();
            }

            return 0;
        }

        private static string Describe(Frame frame)
        {
            var text = $"{frame.FrameType} #{frame.Id} local time {frame.GetLocalTime():yyyy-MM-dd HH:mm:ss.fff}, {frame.PayloadData.Count} bytes";
            switch (frame)
            {
                case H264ConfigFrame configFrame:
                    return $"{text}, PPS {configFrame.Pps.Count} bytes, SPS {configFrame.Sps.Count} bytes";
                case H264Frame h264Frame:
                    return $"{text}, key frame {h264Frame.IsKeyFrame}";
                case EventFrame eventFrame:
                    return $"{text}, event {eventFrame.EventType} '{eventFrame.EventName}' = '{eventFrame.EventValue}', receiver '{eventFrame.ReceiverName}'";
                default:
                    return text;
            }
        }
    }
}
