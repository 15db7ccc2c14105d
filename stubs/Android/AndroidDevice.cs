// Stand-in for an Android phone running the app: one main thread with its own synchronization
// context, activities started by intent, Back, alerts that wait for an answer, a file picker,
// a browser that follows loopback redirects into intent filters, notifications, a share sheet,
// a network switch, a screen that lays out the shown page and turns, renderers for exported
// elements. External storage and app data live under ANDROID_STUB_STORAGE.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Android.Emulator
{
    public class AndroidDevice : SynchronizationContext, IPlatformServices, IDisposable
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        readonly List<Activity> activities = new List<Activity>();
        readonly List<Alert> alerts = new List<Alert>();
        readonly Dictionary<Element, IVisualElementRenderer> renderers = new Dictionary<Element, IVisualElementRenderer>();
        Assembly app;
        Activity picker;
        int pickerRequest;

        public AndroidDevice()
        {
            Storage = Path.GetFullPath(Environment.GetEnvironmentVariable("ANDROID_STUB_STORAGE") ?? Path.Combine(Path.GetTempPath(), "android"));
            string data = Path.Combine(Storage, "data");
            Directory.CreateDirectory(Path.Combine(data, "Documents"));
            Environment.SetEnvironmentVariable("HOME", data); // the app's personal folder
            Current = this;
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public static AndroidDevice Current { get; private set; }
        public string Storage { get; }
        public Context AppContext { get; } = new Context();
        public bool NetworkOn { get; set; } = true;
        public double ScreenWidth { get; private set; } = 360;
        public double ScreenHeight { get; private set; } = 640;
        public List<Notification> Notifications { get; } = new List<Notification>();
        public List<string> Shared { get; } = new List<string>();
        public List<string> Browsed { get; } = new List<string>();
        public List<Exception> Crashes { get; } = new List<Exception>();
        public Alert ShownAlert => alerts.FirstOrDefault();
        public bool IsPickerOpen => picker != null;
        public bool IsFinished => app != null && activities.Count == 0;
        public Activity TopActivity => activities.LastOrDefault();
        public Page ShownPage => (TopActivity as FormsAppCompatActivity)?.Application?.MainPage;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                    if (queue.Count == 0) // one layout pass for what came at once, as a frame does
                        LayOut();
                }
                catch (Exception e)
                {
                    Crashes.Add(e);
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
        public override SynchronizationContext CreateCopy() => this;

        public void Post(Action action)
        {
            if (!queue.IsAddingCompleted)
                queue.Add(action);
        }

        public T Run<T>(Func<T> func)
        {
            if (Thread.CurrentThread == thread)
                return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Run(Action action) => Run(() => { action(); return 0; });

        public void WaitUntil(Func<bool> condition, int timeout = 20000)
        {
            var watch = Stopwatch.StartNew();
            while (!Run(condition))
            {
                if (watch.ElapsedMilliseconds > timeout)
                    throw new TimeoutException("Waited in vain. The device shows:\n" + Screen() + string.Concat(Crashes.Select(c => "\ncrash: " + c)));
                Thread.Sleep(20);
            }
        }

        // Starts the app's activity marked MainLauncher, as the launcher's icon does.
        public void Launch(Assembly application)
        {
            app = application;
            Type main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Post(() => Start(new Intent(AppContext, main)));
        }

        internal void Start(Intent intent)
        {
            Intent target = intent.Target ?? intent;
            // Start picks the activity by matching only the intent's action, data scheme and host
            // against IntentFilter attributes. Categories and MIME type are not checked, as
            // Android's intent resolution checks them.
            Type type = target.Component ?? app.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f =>
                f.Actions.Contains(target.Action) && f.DataScheme == target.Data?.Scheme && (f.DataHost == null || f.DataHost == target.Data?.Host)));
            if (type == null)
            {
                // When no activity of the app matches, the intent's data and type are only added
                // to Browsed, where a real device would hand them to a browser or another app.
                Browsed.Add(target.Data + (target.Type == null ? "" : " (" + target.Type + ")"));
                return;
            }
            Activity top = TopActivity;
            if (top != null && top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                activities.Remove(top);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activities.Add(activity);
            activity.Create();
        }

        internal void Finished(Activity activity) => activities.Remove(activity);
        internal void FinishAll() => activities.Clear();

        internal void OpenPicker(Activity activity, int requestCode)
        {
            picker = activity;
            pickerRequest = requestCode;
        }

        internal void Notify(Notification notification) => Post(() => Notifications.Add(notification));

        void LayOut()
        {
            Page page = ShownPage;
            if (page == null)
                return;
            page.Layout(new Rectangle(0, 0, ScreenWidth, ScreenHeight));
            foreach (var element in Tree(page, false).Where(e => !renderers.ContainsKey(e)).ToList())
            {
                Type handler = null;
                for (Type type = element.GetType(); handler == null && type != null; type = type.BaseType)
                    exported.Value.TryGetValue(type, out handler);
                // A renderer is made only for an element whose type, or the nearest base type, has
                // an ExportRenderer. Other elements get null and no native view.
                var renderer = handler == null ? null : (IVisualElementRenderer)Activator.CreateInstance(handler, (Context)TopActivity);
                renderers[element] = renderer;
                renderer?.SetElement((VisualElement)element);
            }
        }

        readonly Lazy<Dictionary<Type, Type>> exported = new Lazy<Dictionary<Type, Type>>(() => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => a.GetCustomAttributes<ExportRendererAttribute>()).ToDictionary(r => r.Handler, r => r.Target));

        public object RendererOf(Element element) => Run(() => renderers.TryGetValue(element, out var r) ? r : null);

        // The element and what it holds; with shownOnly, what is visible on the screen.
        static IEnumerable<Element> Tree(Element e, bool shownOnly)
        {
            if (e == null || shownOnly && e is VisualElement v && !v.IsVisible)
                yield break;
            yield return e;
            var children = e is MasterDetailPage md && shownOnly ? new Element[] { md.IsPresented ? md.Master : null, md.Detail } : e.LogicalChildren;
            foreach (var child in children)
                foreach (var d in Tree(child, shownOnly))
                    yield return d;
        }

        static string KeyOf(Element e)
        {
            switch (e)
            {
                case Label l: return l.Text ?? l.FormattedText?.ToString();
                case Xamarin.Forms.Button b: return b.Text;
                case ImageButton ib: return ib.Source?.ToString();
                case Image i: return i.Source?.ToString();
                case CachedImage c: return c.Source?.ToString();
                case TextCell t: return t.Text;
                default: return null;
            }
        }

        public string Screen() => Run(() =>
        {
            var text = new StringBuilder();
            Page page = ShownPage;
            var md = page as MasterDetailPage;
            text.AppendLine("== " + (md != null ? md.Detail?.GetType().Name + (md.IsPresented ? " + " + md.Master?.GetType().Name : "") : (page ?? (object)TopActivity)?.GetType().Name ?? "(nothing)"));
            foreach (var e in Tree(page, true))
            {
                string key = KeyOf(e)?.Replace("\n", " ");
                if (e is ActivityIndicator a && a.IsRunning)
                    key = "...";
                if (string.IsNullOrEmpty(key))
                    continue;
                if (key.Length > 100)
                    key = key.Substring(0, 100) + "...";
                bool button = e is Xamarin.Forms.Button || e is ImageButton;
                text.AppendLine("  " + (button ? "[" + key + "]" + (((VisualElement)e).IsEnabled ? "" : " (disabled)") : e is Image || e is CachedImage ? "(" + key + ")" : key));
            }
            foreach (var alert in alerts)
                text.AppendLine($"  ! {alert.Title}: {alert.Message} [{alert.Accept}{(alert.Accept == null ? "" : "/")}{alert.Cancel}]");
            if (picker != null)
                text.AppendLine("  (choose files)");
            return text.ToString();
        });

        // The nth shown element whose text or image is this text (else that holds it).
        public Element Find(string text, int nth = 0) => Run(() =>
        {
            var shown = Tree(ShownPage, true).Where(e => KeyOf(e) != null).ToList();
            var found = shown.Where(e => KeyOf(e) == text).ToList();
            if (found.Count == 0)
                found = shown.Where(e => KeyOf(e).Contains(text)).ToList();
            if (found.Count <= nth)
                throw new InvalidOperationException("Nothing shows \"" + text + "\". The device shows:\n" + Screen());
            return found[nth];
        });

        public void Tap(string text, int nth = 0)
        {
            Element target = Find(text, nth);
            Run(() =>
            {
                for (Element e = target; e != null; e = e.Parent)
                {
                    if (e is VisualElement v && !v.IsEnabled)
                        return;
                    if (e is Xamarin.Forms.Button b)
                        b.SendClicked();
                    else if (e is ImageButton ib)
                        ib.SendClicked();
                    else if (e is Xamarin.Forms.View view && view.GestureRecognizers.Count > 0)
                        foreach (var g in view.GestureRecognizers)
                            g.Command?.Execute(g.CommandParameter);
                    else if (e is Cell c && c.Parent is Xamarin.Forms.ListView list)
                        list.NotifyRowTapped(list.TemplatedItems.ToList().IndexOf(c));
                    else
                        continue;
                    return;
                }
                throw new InvalidOperationException("\"" + text + "\" can't be tapped");
            });
        }

        public void LongPress(string text, int nth = 0)
        {
            Element target = Find(text, nth);
            Run(() =>
            {
                Element e = target;
                while (!(e is Cell && e.Parent is Xamarin.Forms.ListView))
                    e = e.Parent;
                var list = (Xamarin.Forms.ListView)e.Parent;
                var native = (renderers.TryGetValue(list, out var r) ? r : null) as ViewRenderer<Xamarin.Forms.ListView, Android.Widget.ListView>;
                // This is reached only when LongPress finds the native view of the list's
                // renderer. Without one, the long press does nothing.
                native?.Control?.PerformItemLongClick(list.TemplatedItems.ToList().IndexOf((Cell)e) + 1);
            });
        }

        public void Back() => Run(() => TopActivity?.OnBackPressed());

        public void Pull() => Run(() => Tree(ShownPage, true).OfType<Xamarin.Forms.ListView>().First().SendRefreshing());

        public void Rotate() => Run(() =>
        {
            double width = ScreenWidth;
            ScreenWidth = ScreenHeight;
            // Turning only swaps the screen's width and height for the next layout pass. The
            // activities are not recreated, though Android recreates them on a configuration
            // change by default.
            ScreenHeight = width;
        });

        public void Answer(string button) => Run(() =>
        {
            Alert alert = ShownAlert;
            if (alert == null || button != alert.Accept && button != alert.Cancel)
                throw new InvalidOperationException("No alert offers " + button);
            alerts.RemoveAt(0);
            alert.Completion.SetResult(button == alert.Accept);
        });

        // Answers the file picker with these files; none leaves it.
        public void Pick(params string[] paths) => Run(() =>
        {
            Activity activity = picker;
            picker = null;
            var uris = paths.Select(p => Net.Uri.FromFile(new Java.IO.File(p))).ToList();
            Intent data = uris.Count == 0 ? null : uris.Count == 1 ? new Intent(null, uris[0]) : new Intent(null) { ClipData = new ClipData(uris) };
            activity.SendResult(pickerRequest, uris.Count == 0 ? Result.Canceled : Result.Ok, data);
        });

        public void OpenNotification(int index) => Run(() => Start(Notifications[index].ContentIntent.Intent));

        public void BeginInvokeOnMainThread(Action action) => Post(action);

        public void OpenUriAction(System.Uri uri)
        {
            if (!uri.IsLoopback || !uri.Scheme.StartsWith("http"))
            {
                Post(() => Start(new Intent(Intent.ActionView, Net.Uri.Parse(uri.AbsoluteUri))));
                return;
            }
            // A loopback http or https address is requested here with redirects turned off. The
            // activity is then started with that one Location header, or with the address itself,
            // so a chain of redirects is followed only one step.
            Task.Run(async () =>
            {
                using (var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
                {
                    var page = await browser.GetAsync(uri);
                    string location = page.Headers.Location?.ToString();
                    Post(() => Start(new Intent(Intent.ActionView, Net.Uri.Parse(location ?? uri.AbsoluteUri))));
                }
            });
        }

        public Task<bool> DisplayAlert(Page page, string title, string message, string accept, string cancel)
        {
            var alert = new Alert { Title = title, Message = message, Accept = accept, Cancel = cancel };
            // The returned task completes only when Answer is called for this alert. Alerts are
            // answered in the order they were shown.
            Run(() => alerts.Add(alert));
            return alert.Completion.Task;
        }

        public Task Share(string title, string text, string url)
        {
            Post(() => Shared.Add(title + " | " + text + " | " + url));
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            Run(() => activities.Clear());
            queue.CompleteAdding();
        }

        public class Alert
        {
            internal readonly TaskCompletionSource<bool> Completion = new TaskCompletionSource<bool>();
            public string Title { get; internal set; }
            public string Message { get; internal set; }
            public string Accept { get; internal set; }
            public string Cancel { get; internal set; }
        }
    }
}
