/*
 * Animated tutorial panel that raises the static onTutorialDismissed event when its exit animation
 * completes.
 */
using UnityEngine;

public class TutorialMenu : AnimatedMenu {

	public delegate void TutorialDismissed();
	public static event TutorialDismissed onTutorialDismissed;

	protected override void MenuExitComplete() {
		if (onTutorialDismissed != null) {
			onTutorialDismissed();
		}
	
		base.MenuExitComplete();
	}
	
}
