/*
 * CustomTemplate is the only value, so it is also the default.
 */
namespace GoogleMobileAds.Api
{
    // Native ad type.
    public enum NativeAdType
    {
        CustomTemplate
    }
}
