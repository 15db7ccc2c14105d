/*
 * Android implementation of IAdInterstitial, registered with Xamarin.Forms' DependencyService: it
 * requests an interstitial when constructed and again whenever ShowAd finds none ready.
 */
using Android.Gms.Ads;
using CloudMaster.Droid;
using CloudMaster.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(AdInterstitial_Droid))]
namespace CloudMaster.Droid
{
    public class AdInterstitial_Droid : IAdInterstitial
    {
        readonly InterstitialAd Ad;

        public AdInterstitial_Droid()
        {
            Ad = new InterstitialAd(MainActivity.Instance) { AdUnitId = StaticData.AndroidIntestitialAd };
            Ad.LoadAd(new AdRequest.Builder().Build());
        }

        /// <summary>
        /// Shows the interstitial when one is loaded; else asks for the next one.
        /// </summary>
        public bool ShowAd()
        {
            if (Ad.IsLoaded)
            {
                Ad.Show();
                return true;
            }
            // A miss returns false at once; the ad requested here can only be shown by a later
            // call.
            Ad.LoadAd(new AdRequest.Builder().Build());
            return false;
        }
    }
}
