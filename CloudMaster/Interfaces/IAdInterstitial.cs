/*
 * Platform ad hook; ShowAd tells whether an interstitial was shown.
 */
namespace CloudMaster.Interfaces
{
    public interface IAdInterstitial
    {
        bool ShowAd();
    }
}
