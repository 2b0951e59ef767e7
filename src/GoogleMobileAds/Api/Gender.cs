/*
 * Unknown comes first, so it is the default value of this enum.
 */
namespace GoogleMobileAds.Api
{
    // Represents an ad targeting gender.
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
