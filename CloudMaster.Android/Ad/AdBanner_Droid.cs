/*
 * Renders the shared AdBanner view on Android as a Google Mobile Ads AdView. When an element first
 * attaches, its Size choice becomes an AdSize and the ad unit id is read from StaticData. An ad
 * request is then sent, and the AdView becomes the native control.
 */
using Android.Content;
using Android.Gms.Ads;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using CloudMaster;
using CloudMaster.Droid;

[assembly: ExportRenderer(typeof(AdBanner), typeof(AdBanner_Droid))]
namespace CloudMaster.Droid
{
    public class AdBanner_Droid : ViewRenderer
    {
        /// <summary>
        /// Holds the constructor's context; the ad view below is built from the renderer's Context
        /// property instead.
        /// </summary>
        Context context;
        public AdBanner_Droid(Context _context) : base(_context)
        {
            context = _context;
        }

 
        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);

            // Builds the ad only when no earlier element was attached, so a renderer that is
            // handed a new element keeps its current native view.
            if(e.OldElement == null)
            {
                AdView mAdView = new AdView(this.Context);
                switch ((this.Element as AdBanner).Size)
                {
                    case AdBanner.Sizes.Standardbanner:
                        mAdView.AdSize = AdSize.Banner;
                        break;
                    case AdBanner.Sizes.LargeBanner:
                        mAdView.AdSize = AdSize.LargeBanner;
                        break;
                    case AdBanner.Sizes.MediumRectangle:
                        mAdView.AdSize = AdSize.MediumRectangle;
                        break;
                    case AdBanner.Sizes.FullBanner:
                        mAdView.AdSize = AdSize.FullBanner;
                        break;
                    case AdBanner.Sizes.Leaderboard:
                        mAdView.AdSize = AdSize.Leaderboard;
                        break;
                    case AdBanner.Sizes.SmartBannerPortrait:
                        mAdView.AdSize = AdSize.SmartBanner;
                        break;
                    // Any other Sizes value falls back to the standard banner size.
                    default:
                        mAdView.AdSize = AdSize.Banner;
                        break;
                }
                mAdView.AdUnitId = StaticData.AndroidBannerAd;

                AdRequest.Builder requestbuilder = new AdRequest.Builder();
                mAdView.LoadAd(requestbuilder.Build());

                SetNativeControl(mAdView);

            }
        }
    }
}
