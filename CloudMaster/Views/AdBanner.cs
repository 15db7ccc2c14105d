/*
 * A plain Xamarin.Forms view with a white background whose only own state is a Size property
 * picking one of the Sizes values.
 */
using Xamarin.Forms;

namespace CloudMaster
{
    public class AdBanner : View
    {
        public enum Sizes
        {
            Standardbanner         ,
            LargeBanner            ,
            MediumRectangle        ,
            FullBanner             ,
            Leaderboard            ,
            SmartBannerPortrait    ,

        }

        public Sizes Size { get; set; }
        public AdBanner() : base()
        {
            BackgroundColor = Color.White;
        }
    }
}
