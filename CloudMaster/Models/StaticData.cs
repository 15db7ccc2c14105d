/*
 * Holds read-only ad identifier strings for Android and iOS as static fields, one each for app,
 * banner and interstitial ads, so callers read them without creating an instance.
 */
namespace CloudMaster
{
    public class StaticData
    {
        public StaticData() { }
        public static readonly string AndroidAppId = "ANDROID_ADMOB_APP_ID";
        public static readonly string AndroidBannerAd = "ca-app-pub-3940256099942544/6300978111";
        public static readonly string AndroidIntestitialAd = "ANDROID_ADMOB_INTERSTITIAL_ID";
        public static readonly string IOSAppId = "IOS_ADMOB_APP_ID";
        public static readonly string IOSBannerAd = "ca-app-pub-3940256099942544/2934735716";
        public static readonly string IOSIntestitialAd = "ca-app-pub-3940256099942544/4411468910";
        
    }
}
