/*
 * Each time it is enabled, waits delay seconds and then asks GoogleAdsManager to show an
 * interstitial with a no-op callback.
 */
using System.Collections;
using UnityEngine;


namespace UI {
	
	public class ShowInterstitial : MonoBehaviour {

		public float delay = 1;

		private void OnEnable() {
			
			// Restarting here prevents a second pending ad after rapid re-enables; disabling
			// cancels the wait.
			StopAllCoroutines();
			StartCoroutine(ShowFlow());

		}

		private void OnDisable() {
			StopAllCoroutines();
		}

		IEnumerator ShowFlow() {

			yield return new WaitForSeconds(delay);

			if (ADS.GoogleAdsManager.Instance == null) {
				yield break;
			}

			print("will show Ads");
			ADS.GoogleAdsManager.Instance.ShowInterstitial(Nothing);

		}

		void Nothing() {}
		
	}
}
