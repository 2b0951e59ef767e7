/*
 * Initializes the Google Mobile Ads SDK once and keeps this object alive across scene loads
 * through the static Instance. At start it loads a bottom banner and a full-screen interstitial.
 * ShowInterstitial lets callers continue their own flow afterwards. If no interstitial is loaded,
 * it runs the caller's callback immediately. Otherwise it stores the callback and shows the ad,
 * and HandleOnAdClosed requests the next interstitial and invokes the stored callback when the ad
 * closes or fails.
 */
using UnityEngine;
using UnityEngine.UI;

// Example script showing how to invoke the Google Mobile Ads Unity plugin.
namespace ADS
{
    public class GoogleAdsManager : MonoBehaviour
    {
        public static GoogleAdsManager Instance;
        GoogleMobileAds.Api.BannerView bannerView;
        GoogleMobileAds.Api.InterstitialAd interstitial;

        public string androidApp = "YOUR_ADMOB_APP_ID";
        public string adsBanner = "YOUR_ADMOB_BANNER_UNIT_ID";
        public string adsInterstitial = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
        public string adsVideo = "YOUR_ADMOB_VIDEO_UNIT_ID";

        /// <summary>
        /// Holds the continuation for the interstitial being shown. Each successful
        /// ShowInterstitial call overwrites it, and HandleOnAdClosed reads it.
        /// </summary>
        System.Action interstitialCallback;

        void Start()
        {
            // Instance is assigned only when Start runs, so other objects that read it earlier,
            // for example in Awake, find null.
            Instance = this;
            DontDestroyOnLoad(this.gameObject);

            // The SDK is initialized with the app ID before either ad request is made.
            GoogleMobileAds.Api.MobileAds.Initialize(androidApp);

            RequestBanner();
            RequestInterstitial();
        }

        void RequestBanner()
        {
            bannerView = new GoogleMobileAds.Api.BannerView(adsBanner, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Bottom);

            // Create an empty ad request.
            GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();

            // Load the banner with the request.
            bannerView.LoadAd(request);
        }

        void RequestInterstitial()
        {
            // Initialize an InterstitialAd.
            interstitial = new GoogleMobileAds.Api.InterstitialAd(adsInterstitial);

            // Create an empty ad request.
            GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
            // Load the interstitial with the request.
            interstitial.LoadAd(request);
        }

        /// <summary>
        /// A callback passed here always runs exactly once through one of two paths: immediately
        /// when no ad is ready, or later from the ad's close or failure event.
        /// </summary>
        public void ShowInterstitial(System.Action callback)
        {
            if (interstitial.IsLoaded())
            {
                interstitialCallback = callback;
                interstitial.OnAdClosed += HandleOnAdClosed;

                interstitial.OnAdFailedToLoad += HandleOnAdClosed;
                interstitial.Show();
            }
            else
            {
                callback.Invoke();
            }
        }

        public void HandleOnAdClosed(object sender, System.EventArgs args)
        {
            RequestInterstitial();
            interstitialCallback.Invoke();
        }
    }
}
