/*
 * A client that loads ads from an AdRequest and reports the result through events: one for failure
 * and one for a loaded custom native template ad.
 */
namespace GoogleMobileAds.Common
{
    using System;
    using UnityEngine;

    using GoogleMobileAds.Api;

    // An ad loader client interface.
    public interface IAdLoaderClient
    {
        // This event is fired when an ad has failed to load. Add an event handler to this event in
        // order to take necessary actions in case an ad request has failed.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Raised when a custom native template ad has finished loading.
        /// </summary>
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Loads an ad using the AdRequest instance.
        void LoadAd(AdRequest request);
    }
}
