// Stand-in for Xamarin.Forms' Device, DependencyService and Command; the platform (the Android
// stand-in) plugs itself in through Device.PlatformServices.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        static IPlatformServices services;

        public static string RuntimePlatform { get; set; }

        // A new platform is a new app process: its DependencyService instances start anew.
        public static IPlatformServices PlatformServices
        {
            get => services;
            set { if (services != value) DependencyService.Instances.Clear(); services = value; }
        }

        /// <summary>
        /// Sizes here are fixed and targetElementType is ignored, whereas Xamarin.Forms asks the
        /// platform for them.
        /// </summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        public static void BeginInvokeOnMainThread(Action action) => PlatformServices.BeginInvokeOnMainThread(action);

        public static void OpenUri(Uri uri) => PlatformServices.OpenUriAction(uri);
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
        public Type Implementor { get; }
    }

    public static class DependencyService
    {
        internal static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        public static T Get<T>() where T : class
        {
            lock (Instances)
            {
                if (!Instances.TryGetValue(typeof(T), out object instance))
                {
                    Type type = AppDomain.CurrentDomain.GetAssemblies()
                        .SelectMany(a => a.GetCustomAttributes(typeof(DependencyAttribute), false).Cast<DependencyAttribute>())
                        .Select(d => d.Implementor).FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
                    Instances[typeof(T)] = instance = type == null ? null : Activator.CreateInstance(type);
                }
                return (T)instance;
            }
        }
    }

    public class Command : ICommand
    {
        readonly Action<object> execute;

        [OverloadResolutionPriority(1)]
        public Command(Action execute) { this.execute = o => execute(); }
        public Command(Action<object> execute) { this.execute = execute; }

        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => execute(parameter);
    }
}

namespace Xamarin.Forms.Internals
{
    public interface IPlatformServices
    {
        void BeginInvokeOnMainThread(Action action);
        void OpenUriAction(Uri uri);
        Task<bool> DisplayAlert(Page page, string title, string message, string accept, string cancel);
        Task Share(string title, string text, string url);
    }
}
