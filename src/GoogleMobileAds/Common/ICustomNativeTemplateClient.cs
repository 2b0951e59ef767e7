namespace GoogleMobileAds.Common {
    using System.Collections.Generic;
    using UnityEngine;

    // A ICustomNativeTemplateClient interface.
    public interface ICustomNativeTemplateClient {
        // Gets the template ID.
        string GetTemplateId();

        // Gets a byte sequence corresponding to the asset with the name provided.
        byte[] GetImageByteArray(string key);

        // Gets the list of assets names in the CustomNativeTemplate.
        List<string> GetAvailableAssetNames();

        // Gets the asset as a string corresponding to the asset name given.
        string GetText(string key);

        // Performs a click operation on the asset with the name provided.
        void PerformClick(string assetName);

        // Records an impression with this native ad.
        void RecordImpression();
    }
}
