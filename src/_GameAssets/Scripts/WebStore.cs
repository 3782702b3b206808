/*
 * Animated menu whose three callbacks each open a fixed external store page with
 * Application.OpenURL.
 */
using UnityEngine;

public class WebStore : AnimatedMenu {

	public void AppStore() {
		Application.OpenURL("https://itunes.apple.com/us/app/fallin-love-the-game-of-love/id887809246?mt=8");
	}
	
	public void GooglePlay() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.melvifen.fallinlove");
	}

	public void AmazonAppStore() {
		Application.OpenURL("http://www.amazon.it/dp/B00M0NVKU4");
	}
}
