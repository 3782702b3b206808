/*
 * Splash scene that reads the ad setting, waits two seconds, counts boots and then moves to the
 * main menu.
 */
using System.Collections;
using UnityEngine;

public class SplashScreen : MonoBehaviour {

	// Use this for initialization
	private void Start () {
		StartCoroutine("Play");
	}

	private IEnumerator Play() {
		Globals.ADS_ENABLED = DataLoader.Instance.GetBool("AdsEnabled", false);

		Camera.main.backgroundColor = new Color(0, 0.3019608F, 0.4784314F);
		yield return new WaitForSeconds(2.0F);

		if (Globals.ADS_ENABLED) {
			// Count the boots, every 5 boots we show an ad
			int bootCount = DataLoader.Instance.GetInt("BootCount", 1);
			++bootCount;
			DataLoader.Instance.SetInt("BootCount", bootCount);
			if (bootCount % 5 == 0) {
				ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
			}
		}

		LoaderManager.Instance.LoadMainMenuFromSplashScreen();
	}
}
