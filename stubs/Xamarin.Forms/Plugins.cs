// Stand-ins for the Forms plugins the pages use: CarouselView.FormsPlugin's CarouselViewControl,
// FFImageLoading's CachedImage and Plugin.Share's CrossShare (handed to the platform).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation { Horizontal, Vertical }

    public class CarouselViewControl : View
    {
        IEnumerable itemsSource;
        DataTemplate itemTemplate;
        List<View> itemViews = new List<View>();

        /// <summary>
        /// Position is a plain property in this stub: setting it scrolls nothing and no swipe
        /// changes it. The plugin's control moves to the set position and updates it as the user
        /// swipes.
        /// </summary>
        public int Position { get; set; }
        public bool AnimateTransition { get; set; }
        public CarouselViewOrientation Orientation { get; set; }
        public IEnumerable ItemsSource { get => itemsSource; set { itemsSource = value; MakeViews(); } }
        public DataTemplate ItemTemplate { get => itemTemplate; set { itemTemplate = value; MakeViews(); } }

        public override IEnumerable<Element> LogicalChildren => itemViews;

        void MakeViews()
        {
            itemViews = new List<View>();
            if (itemsSource == null || itemTemplate == null)
                return;
            foreach (object item in itemsSource)
            {
                var view = (View)itemTemplate.CreateContent();
                view.Parent = this;
                view.BindingContext = item;
                itemViews.Add(view);
            }
        }
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = new BindableProperty(nameof(Source));

        public ImageSource Source { get; set; }
        public Aspect Aspect { get; set; }
    }
}

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public interface IShare
    {
        Task<bool> Share(ShareMessage message);
        Task<bool> OpenBrowser(string url);
    }
}

namespace Plugin.Share
{
    using System;
    using Plugin.Share.Abstractions;

    public static class CrossShare
    {
        public static IShare Current { get; } = new ShareImplementation();

        class ShareImplementation : IShare
        {
            public async Task<bool> Share(ShareMessage message)
            {
                await Device.PlatformServices.Share(message.Title, message.Text, message.Url);
                return true;
            }

            public Task<bool> OpenBrowser(string url)
            {
                Device.OpenUri(new Uri(url));
                return Task.FromResult(true);
            }
        }
    }
}
