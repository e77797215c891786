// Stand-in for the SmartphoneConnect phone app (not available): a console phone that logs in on
// the MobileCam server's control and media channels and then sends what is typed on stdin.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace PhoneStandIn
{
    public static class Program
    {
        private const string Help = @"Commands (one a line):
  event <id> [choice] [comment]   menu event (choice index / comment text); eventphoto ... sends it with a photo
  scan <text>  | scanphoto <text>  bar/QR code scan (with a photo)
  nfc <id>     | nfcphoto <id>     NFC tag (with a photo)
  location <latitude> <longitude>
  h264config | h264 [key] [file] | jpeg [file] | g711 | aac
  state | getbind | bindok <n> | error <text> | end | help | quit";

        public static int Main(string[] args)
        {
            string host = "127.0.0.1", user = "operator", password = "password", device = "phone-1";
            int controlPort = 8080, mediaPort = 0;
            var useTls = true;
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--host": host = args[++i]; break;
                    case "--control-port": controlPort = int.Parse(args[++i]); break;
                    case "--media-port": mediaPort = int.Parse(args[++i]); break;
                    case "--user": user = args[++i]; break;
                    case "--password": password = args[++i]; break;
                    case "--device": device = args[++i]; break;
                    case "--no-tls": useTls = false; break;
                    default:
                        Console.WriteLine("Usage: PhoneStandIn.exe [--host 127.0.0.1] [--control-port 8080] [--media-port <from login>] [--user operator] [--password password] [--device phone-1] [--no-tls]");
                        Console.WriteLine(Help);
                        return 2;
                }
            }

            using (var phone = new Phone(host, controlPort, useTls, user, password, device))
            {
                Console.WriteLine($"phone: device_id {phone.DeviceId}");
                var token = phone.ConnectControl();
                if (token == null) return Fail("no token from the server");
                var login = phone.LogIn(token);
                if (login == null) return Fail("no login reply");
                if (login["error"] != null) return Fail("login refused: " + login["error"]);
                if (!phone.ConnectMedia(mediaPort)) return Fail("media login failed");
                Console.WriteLine("phone: logged in on both channels. " + Help);
                var streaming = true;
                new Thread(() =>
                {
                    // The app streams its camera on the media channel the whole time it is logged in (the server
                    // drops a silent one): a frame whenever nothing was sent for a second, until the channel closes
                    try
                    {
                        while (streaming && phone.IsMediaConnected)
                        {
                            Thread.Sleep(100);
                            lock (phone)
                                if (streaming && DateTime.UtcNow - phone.LastSentUtc >= TimeSpan.FromSeconds(1))
                                    phone.SendPacket(PacketType.Jpeg, 0, SyntheticJpeg(), true);
                        }
                    }
                    catch (Exception)
                    {
                        // the channel closed
                    }
                }) { IsBackground = true }.Start();

                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    var parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0) continue;
                    string Arg(int n, string fallback) => parts.Length > n ? parts[n] : fallback;
                    string Rest(int n) => string.Join(" ", parts.Skip(n));
                    var photo = parts[0].EndsWith("photo") ? SyntheticJpeg() : null;
                    try
                    {
                        // typed commands and the stream's frames take turns: a scan's or event's request is its packet number
                        lock (phone)
                        switch (parts[0])
                        {
                            case "event":
                            case "eventphoto": phone.SendEvent(int.Parse(Arg(1, "1")), int.Parse(Arg(2, "0")), Rest(3), photo); break;
                            case "scan":
                            case "scanphoto": phone.SendScan(Rest(1), photo); break;
                            case "nfc":
                            case "nfcphoto": phone.SendNfc(Arg(1, "04a1b2c3"), photo); break;
                            case "location": phone.SendLocation(float.Parse(Arg(1, "0")), float.Parse(Arg(2, "0"))); break;
                            case "h264config": phone.SendH264Config(new byte[] { 0x68, 0xce, 0x3c, 0x80 }, new byte[] { 0x67, 0x42, 0xc0, 0x1e, 0xda, 0x02, 0x80 }); break;
                            case "h264": phone.SendH264(FileOr(parts.Skip(1).FirstOrDefault(p => p != "key"), new byte[] { 0, 0, 0, 1, 0x65, 0x88, 0x84, 0x00 }), parts.Contains("key")); break;
                            case "jpeg": phone.SendJpeg(FileOr(Arg(1, null), SyntheticJpeg())); break;
                            case "g711": phone.SendG711(Enumerable.Repeat((byte)0xd5, 160).ToArray()); break;
                            case "aac": phone.SendAac(new byte[] { 0x21, 0x10, 0x04, 0x60, 0x8c, 0x1c }); break;
                            case "state": phone.SendState(); break;
                            case "getbind": phone.SendControl("{\"command\":\"get_bind\"}"); break;
                            case "bindok": phone.SendControl("{\"command\":\"set_bind_ok\",\"request\":" + uint.Parse(Arg(1, "1")) + "}"); break;
                            case "error": phone.SendControl(new Newtonsoft.Json.Linq.JObject { ["command"] = "error", ["logs"] = Rest(1) }); break;
                            case "end": streaming = false; phone.SendControl("{\"command\":\"end\"}"); break;
                            case "quit": streaming = false; return 0;
                            default: Console.WriteLine(Help); break;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("phone: " + e.Message);
                    }
                }
            }
            return 0;
        }

        private static int Fail(string text)
        {
            Console.WriteLine("phone: " + text);
            return 1;
        }

        private static byte[] FileOr(string path, byte[] fallback) => path != null ? File.ReadAllBytes(path) : fallback;

        /// <summary>Bytes framed like a JPEG picture (SOI, a comment, EOI); the server passes them on as they are</summary>
        public static byte[] SyntheticJpeg()
        {
            var comment = Encoding.ASCII.GetBytes("phone stand-in " + DateTime.UtcNow.ToString("o"));
            return new byte[] { 0xff, 0xd8, 0xff, 0xfe, 0, (byte)(comment.Length + 2) }.Concat(comment).Concat(new byte[] { 0xff, 0xd9 }).ToArray();
        }
    }
}
