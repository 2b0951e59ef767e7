namespace GoogleMobileAds.Common
{
    // A mobile ads client interface.
    public interface IMobileAdsClient
    {
        // Initializes the Google Mobile Ads SDK.
        void Initialize(string appId);

        // Sets application's volume.
        void SetApplicationVolume(float volume);

        // Sets application's muted state.
        void SetApplicationMuted(bool muted);

        // Sets iOS app's behavior on pause.
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
