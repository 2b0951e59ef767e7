/*
 * Loads a named scene on click, optionally after an interstitial ad. ignorePointer turns off the
 * click while Load stays callable from UI events.
 */
using ADS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UI
{
    public class LoadScene : MonoBehaviour, IPointerClickHandler
    {
        public string Name;
        public bool showAds;
        public bool ignorePointer;

        public void OnPointerClick(PointerEventData eventData)
        {
            print("OnPointerClick");
            if (ignorePointer)
            {
                print("ignoring pointer");
                return;
            }
            // The ad path is used only when ads are requested and an ad manager instance exists;
            // otherwise the scene loads directly.
            if (showAds && GoogleAdsManager.Instance != null)
            {
                print("will show Ads");
                // Load is passed as the callback, so the scene changes only when the ad manager
                // calls it.
                GoogleAdsManager.Instance.ShowInterstitial(Load);
            }
            else
            {
                print("will not show Ads");
                Load();
            }
        }

        public void Load()
        {
            SceneManager.LoadScene(Name);
        }
    }
}
