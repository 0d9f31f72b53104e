// Stand-in for the EasyMobile ad calls that src makes: no ad service runs here. It remembers whether a
// banner is showing and writes each ad shown or hidden to standard output.
using System;

namespace EasyMobile
{
    public enum BannerAdPosition
    {
        Bottom
    }

    public enum BannerAdSize
    {
        Banner
    }

    public static class AdManager
    {
        private static bool bannerShowing;

        public static bool IsShowingBannerAd() => bannerShowing;

        public static void ShowBannerAd(BannerAdPosition position, BannerAdSize size)
        {
            bannerShowing = true;
            Console.WriteLine($"ad banner shown at {position}");
        }

        public static void HideBannerAd()
        {
            bannerShowing = false;
            Console.WriteLine("ad banner hidden");
        }

        public static void ShowInterstitialAd() => Console.WriteLine("ad interstitial shown");
    }
}
