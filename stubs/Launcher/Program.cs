// The start, standing in for the host: starts the OneDrive stand-in, points the settings at it
// and at stand-in folders, launches the app's MainLauncher activity on the Android device
// stand-in, and prints what the device shows until the app finishes or the input ends.
// Input, a command a line: tap TEXT [N] | hold TEXT [N] | back | answer BUTTON | pick [FILE...]
// | pull | rotate | network on|off | notification N | wait MS
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Emulator;
using OneDriveStub;

namespace Launcher
{
    static class Program
    {
        static AndroidDevice device;
        static string shown = "";
        static readonly int[] seen = new int[4];

        static void Main()
        {
            string stubs = Path.Combine(Path.GetTempPath(), "cloudmaster");
            Default("ANDROID_STUB_STORAGE", Path.Combine(stubs, "android"));
            Default("CLOUDRAIL_STUB_ROOT", Path.Combine(stubs, "cloudrail"));
            using (var graph = new GraphServer(Path.Combine(stubs, "onedrive")))
            {
                string address = graph.Start();
                Environment.SetEnvironmentVariable("ONEDRIVE_GRAPH_URL", address);
                Environment.SetEnvironmentVariable("ONEDRIVE_LOGIN_URL", address + "common/oauth2/v2.0/");
                device = new AndroidDevice();
                device.Launch(typeof(CloudMaster.Droid.MainActivity).Assembly);
                Settle(2500, 20000);
                string line;
                while (!device.IsFinished && (line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                        continue;
                    Console.WriteLine("> " + line);
                    try
                    {
                        Do(line.Trim());
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("  " + e.Message.Split('\n')[0]);
                    }
                    Settle(700, 3000);
                }
                Console.WriteLine(device.IsFinished ? "(the app has finished)" : "(input ended)");
            }
        }

        static void Default(string name, string value)
        {
            if (Environment.GetEnvironmentVariable(name) == null)
                Environment.SetEnvironmentVariable(name, value);
        }

        static void Do(string line)
        {
            string[] words = line.Split(' ');
            string rest = line.Substring(words[0].Length).Trim();
            int nth = 0;
            if (words.Length > 2 && int.TryParse(words.Last(), out nth))
                rest = rest.Substring(0, rest.LastIndexOf(' '));
            switch (words[0])
            {
                case "tap": device.Tap(rest, nth); break;
                case "hold": device.LongPress(rest, nth); break;
                case "back": device.Back(); break;
                case "answer": device.Answer(rest); break;
                case "pick": device.Pick(words.Skip(1).Select(Path.GetFullPath).ToArray()); break;
                case "pull": device.Pull(); break;
                case "rotate": device.Rotate(); break;
                case "network": device.NetworkOn = rest == "on"; break;
                case "notification": device.OpenNotification(int.Parse(rest)); break;
                case "wait": Thread.Sleep(int.Parse(rest)); break;
                default: Console.WriteLine("  unknown command"); break;
            }
        }

        // Prints what changes until the device has shown the same for quiet milliseconds, or at
        // most for longest, so that a command (Cancel) can reach a transfer still running.
        static void Settle(int quiet, int longest)
        {
            for (int still = 0, spent = 0; still < quiet && spent < longest; spent += 100)
            {
                Thread.Sleep(100);
                still = Print() ? 0 : still + 100;
            }
        }

        static bool Print()
        {
            string screen = device.Screen();
            var events = device.Run(() => new[] { device.Notifications.Select(n => "notification: " + n), device.Shared.Select(s => "shared: " + s),
                device.Browsed.Select(b => "browser: " + b), device.Crashes.Select(c => "crash: " + c) }.Select(e => e.ToList()).ToList());
            bool changed = screen != shown || events.Where((e, i) => e.Count != seen[i]).Any();
            if (screen != shown)
                Console.Write(screen);
            for (int i = 0; i < events.Count; i++)
                foreach (var e in events[i].Skip(seen[i]))
                    Console.WriteLine("  " + e);
            shown = screen;
            for (int i = 0; i < events.Count; i++)
                seen[i] = events[i].Count;
            return changed;
        }
    }
}
