// Stand-in for Xamarin.Forms' pages and Application: appearing, Back, alerts through the platform,
// and Properties kept in the app's personal folder across starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Page : VisualElement
    {
        public string Title { get; set; }
        public bool IsAppeared { get; private set; }

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed() => false;

        public virtual void SendAppearing()
        {
            if (IsAppeared)
                return;
            IsAppeared = true;
            OnAppearing();
        }

        public virtual void SendDisappearing()
        {
            if (!IsAppeared)
                return;
            IsAppeared = false;
            OnDisappearing();
        }

        public bool SendBackButtonPressed() => OnBackButtonPressed();

        public Task DisplayAlert(string title, string message, string cancel) =>
            Device.PlatformServices.DisplayAlert(this, title, message, null, cancel);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel) =>
            Device.PlatformServices.DisplayAlert(this, title, message, accept, cancel);

        // A page shown in place of another: the old one disappears, the new one appears.
        internal static void Swap(Page old, Page shown, bool showing)
        {
            if (!showing)
                return;
            old?.SendDisappearing();
            shown?.SendAppearing();
        }
    }

    public class ContentPage : Page
    {
        View content;

        public View Content { get => content; set => content = Adopt(value); }

        public override IEnumerable<Element> LogicalChildren => content == null ? base.LogicalChildren : new Element[] { content };
    }

    public class MasterDetailPage : Page
    {
        Page master, detail;

        public Page Master { get => master; set => master = Adopt(value); }

        public Page Detail
        {
            get => detail;
            set { Page old = detail; detail = Adopt(value); Swap(old, value, IsAppeared); }
        }

        public bool IsPresented { get; set; }

        protected override bool OnBackButtonPressed()
        {
            if (!IsPresented)
                return detail?.SendBackButtonPressed() ?? false;
            IsPresented = false;
            return true;
        }

        public override IEnumerable<Element> LogicalChildren => new Element[] { master, detail }.Where(p => p != null);

        public override void SendAppearing()
        {
            base.SendAppearing();
            detail?.SendAppearing();
        }

        public override void SendDisappearing()
        {
            base.SendDisappearing();
            detail?.SendDisappearing();
        }
    }

    public class Application : Element
    {
        Page mainPage;
        // The app's data folder is its own from the start, as a process's is.
        readonly string StorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".config", "PropertyStore.forms");

        public Application()
        {
            Current = this;
            Properties = new Dictionary<string, object>();
            // Stored numbers come back as double here, so an int saved in Properties is read back
            // as a double after a restart, whereas Xamarin.Forms keeps the saved types.
            if (File.Exists(StorePath))
                foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(StorePath)))
                    Properties[pair.Key] = pair.Value.ValueKind == JsonValueKind.String ? pair.Value.GetString()
                        : pair.Value.ValueKind == JsonValueKind.Number ? (object)pair.Value.GetDouble() : pair.Value.GetBoolean();
        }

        public static Application Current { get; set; }

        public IDictionary<string, object> Properties { get; }

        public Page MainPage
        {
            get => mainPage;
            set { Page old = mainPage; mainPage = Adopt(value); Page.Swap(old, value, old != null && old.IsAppeared); }
        }

        public Task SavePropertiesAsync()
        {
            lock (Properties)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
                File.WriteAllText(StorePath, JsonSerializer.Serialize(Properties));
            }
            return Task.CompletedTask;
        }
    }
}
