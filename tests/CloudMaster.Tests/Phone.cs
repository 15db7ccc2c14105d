/*
 * Starts the app once per test in its own temp folder. Before launch, environment variables point
 * Android storage and the cloud-service library at folders under Root, and the OneDrive login and
 * Graph addresses at a local GraphServer. It then launches MainActivity's assembly on an
 * AndroidDevice and returns once the start text shows. Tests seed drives with Put and Local, act
 * through Device, and read app state from Application.Current.Properties. Parallel tests are
 * turned off because these variables are process-wide, so each Phone overwrites those of any
 * other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Emulator;
using CloudMaster;
using ServiceModel = CloudMaster.Models.ServiceModel;
using Newtonsoft.Json;
using OneDriveStub;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CloudMaster.Tests
{
    // The app started as the Launcher starts it: stand-in folders, the OneDrive stand-in, the device.
    public sealed class Phone : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form gives each Phone its own root folder.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "cloudmaster-test-" + Guid.NewGuid().ToString("N"));
        public readonly GraphServer Graph;
        public readonly AndroidDevice Device;

        public Phone()
        {
            // These variables are set before Launch so the app reads them at start.
            Environment.SetEnvironmentVariable("ANDROID_STUB_STORAGE", Path.Combine(Root, "android"));
            Environment.SetEnvironmentVariable("CLOUDRAIL_STUB_ROOT", Path.Combine(Root, "cloudrail"));
            // The Graph server serves the OneDrive folder, and its address is the base for both
            // the Graph and the login URLs.
            Graph = new GraphServer(Drive(1));
            string address = Graph.Start();
            Environment.SetEnvironmentVariable("ONEDRIVE_GRAPH_URL", address);
            Environment.SetEnvironmentVariable("ONEDRIVE_LOGIN_URL", address + "common/oauth2/v2.0/");
            Device = new AndroidDevice();
            Device.Launch(typeof(Droid.MainActivity).Assembly);
            // The constructor returns only after the start screen is shown.
            Shows("Cloud Storage Drive");
        }

        // The folder of a service: 0 Google Drive, 1 OneDrive, 2 Dropbox, 3 Box.
        public string Drive(int service) => service == 1 ? Path.Combine(Root, "onedrive")
            : Path.Combine(Root, "cloudrail", new[] { "GoogleDrive", "", "Dropbox", "Box" }[service]);

        /// <summary>
        /// Creates missing parent folders, so a name such as "Docs/note.txt" makes a subfolder, and
        /// writes a zero-filled file of the given size.
        /// </summary>
        public string Put(int service, string name, int size = 10)
        {
            string path = Path.Combine(Drive(service), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[size]);
            return path;
        }

        /// <summary>
        /// Local files go outside every drive folder, for the file picker.
        /// </summary>
        public string Local(string name, int size)
        {
            string path = Path.Combine(Root, "local", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[size]);
            return path;
        }

        // Taps the dots of a file's row in MainPage.
        public void Menu(string name) => Device.Run(() =>
            ((ImageButton)((StackLayout)Tree(Device.ShownPage).OfType<Label>().First(l => l.Text == name).Parent).Children[2]).SendClicked());

        /// <summary>
        /// Waits rather than asserts, so text that appears later still passes.
        /// </summary>
        public void Shows(string text) => Device.WaitUntil(() => Device.Screen().Contains(text));

        public void Gone(string text) => Device.WaitUntil(() => !Device.Screen().Contains(text));

        /// <summary>
        /// Returns null when the key is absent.
        /// </summary>
        public object Property(string key) => Device.Run(() => Application.Current.Properties.TryGetValue(key, out object v) ? v : null);

        /// <summary>
        /// The accounts are stored as a JSON string; when the key is missing, "[]" yields an empty
        /// list.
        /// </summary>
        public List<ServiceModel> Logined() => JsonConvert.DeserializeObject<List<ServiceModel>>((string)Property("LOGINED_SRVICES") ?? "[]");

        // Taps the service's card on Home until its account is signed in.
        public void SignIn(int service)
        {
            // Cards are found by "_" plus the service index.
            Device.Tap("_" + service);
            Device.WaitUntil(() => Logined().Any(m => m.ServiceIndex == service));
            // Also waits for the USED label, so home has drawn the account.
            Shows("USED");
        }

        // Signs in, then opens the drive's root.
        public void Open(int service, string shown)
        {
            SignIn(service);
            // Tapping the card again once signed in opens the drive.
            Device.Tap("_" + service);
            Shows(shown);
            // Waits until the expected text shows and "Loading Data" has gone.
            Device.WaitUntil(() => Device.Screen().Contains(shown) && !Device.Screen().Contains("Loading Data"));
        }

        /// <summary>
        /// Lists the element first, then its logical children depth first, in order.
        /// </summary>
        public IEnumerable<Element> Tree(Element e) => new[] { e }.Concat(e.LogicalChildren.SelectMany(Tree));

        public void Dispose()
        {
            // Checks that no crash was recorded before disposing the device.
            Assert.Empty(Device.Crashes);
            Device.Dispose();
            Graph.Dispose();
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
                // A callback of the app may still be saving; the temp folder is left then.
            }
        }
    }
}
