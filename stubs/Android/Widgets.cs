// Stand-in for Mono.Android's views and Play Services Ads: an AdView and an InterstitialAd whose
// ad network never fills.
using System;
using Android.Content;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }
    }
}

namespace Android.Widget
{
    public class AdapterView
    {
        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }

    public class ListView : Views.View
    {
        public ListView(Context context) : base(context) { }

        public event EventHandler<AdapterView.ItemLongClickEventArgs> ItemLongClick;

        // A long press on the row at this position (the header row is 0).
        public void PerformItemLongClick(int position) => ItemLongClick?.Invoke(this, new AdapterView.ItemLongClickEventArgs(position));
    }
}

namespace Android.Gms.Ads
{
    public class AdSize
    {
        AdSize(string name) { Name = name; }

        public string Name { get; }

        public static readonly AdSize Banner = new AdSize("BANNER");
        public static readonly AdSize LargeBanner = new AdSize("LARGE_BANNER");
        public static readonly AdSize MediumRectangle = new AdSize("MEDIUM_RECTANGLE");
        public static readonly AdSize FullBanner = new AdSize("FULL_BANNER");
        public static readonly AdSize Leaderboard = new AdSize("LEADERBOARD");
        public static readonly AdSize SmartBanner = new AdSize("SMART_BANNER");
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdView : Views.View
    {
        public AdView(Context context) : base(context) { }

        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }

        public void LoadAd(AdRequest request) { }
    }

    public class InterstitialAd
    {
        public InterstitialAd(Context context) { }

        public string AdUnitId { get; set; }
        /// <summary>
        /// Always false in this stub, so an ad never shows; in Play Services it turns true once a
        /// requested ad has loaded.
        /// </summary>
        public bool IsLoaded => false;

        /// <summary>
        /// Requests nothing here; Play Services fetches an ad in the background.
        /// </summary>
        public void LoadAd(AdRequest request) { }
        public void Show() { }
    }
}
