/*
 * Settings panel that mirrors saved preferences in its toggles and writes changes back through
 * DataLoader. Show loads stored values into the toggles before the base animation runs and sets
 * m_didSetup; the toggle callbacks do nothing while that flag is false. Sound and control choices
 * are saved as soon as a toggle fires. Sensitivity is read from its three toggles and saved only
 * when the exit animation completes, which also clears the flag. ResetGameProgresses wipes all
 * saved data and rewrites the default settings.
 */
using System.Collections;
using UnityEngine;

public class Settings : AnimatedMenu {

	public GameObject m_confirmationPopup;
	[SerializeField] private UIToggle m_onToggle;
	[SerializeField] private UIToggle m_offToggle;
	[SerializeField] private UIToggle m_accelerometerToggle;
	[SerializeField] private UIToggle m_swipeToggle;
	[SerializeField] private UIToggle m_lowAccToggle;
	[SerializeField] private UIToggle m_normalAccToggle;
	[SerializeField] private UIToggle m_highAccToggle;
	
	private bool m_didSetup;

	private void Setup() {
		m_onToggle.startsActive = DataLoader.Instance.GetBool("Settings_AudioEnabled", true);
		m_offToggle.startsActive = !m_onToggle.startsActive;
		m_accelerometerToggle.startsActive = !DataLoader.Instance.GetBool("Settings_AlternativeControls", false);
		m_swipeToggle.startsActive = !m_accelerometerToggle.startsActive;
		// A larger stored value means lower sensitivity: above 0.6 is low, between 0.4 and 0.6 is
		// normal, below 0.4 is high. The default 0.5 selects normal.
		m_lowAccToggle.startsActive = DataLoader.Instance.GetFloat("Settings_AccelerometerSensitivity", 0.5f) > 0.6f;
		m_normalAccToggle.startsActive = DataLoader.Instance.GetFloat("Settings_AccelerometerSensitivity", 0.5f) < 0.6f && DataLoader.Instance.GetFloat("Settings_AccelerometerSensitivity", 0.5f) > 0.4f;
		m_highAccToggle.startsActive = DataLoader.Instance.GetFloat("Settings_AccelerometerSensitivity", 0.5f) < 0.4f;
		m_didSetup = true;
	}
	
	public override void Show() {
		this.Setup();
		base.Show();
		FlurryAgent.Instance.logEvent("Settings Shown");
	}
	
	protected override void MenuExitComplete() {
		m_didSetup = false;
		float sensitivity = 0.5f;
		// Low saves 0.7 and high saves 0.3; anything else saves 0.5. Each of these lands inside
		// exactly one band that Setup tests.
		if (m_lowAccToggle.value) sensitivity = 0.7f;
		if (m_highAccToggle.value) sensitivity = 0.3f;
		DataLoader.Instance.SetFloat("Settings_AccelerometerSensitivity", sensitivity);
		OrientationManager.Instance.SetSensitivity(sensitivity);
		
		base.MenuExitComplete();
	}
	
	public void EnableSounds() {
		if (!m_didSetup) return;
		AudioManager.Instance.Mute(!m_onToggle.value);
		DataLoader.Instance.SetBool("Settings_AudioEnabled", m_onToggle.value);
		if (m_onToggle.value) {
			AudioManager.Instance.PlayMenuMusic();
		}
	}

	public void EnableAccelerometer() {
		if (!m_didSetup) return;
		// The toggle is for the accelerometer, but the stored key is its opposite, alternative
		// controls.
		DataLoader.Instance.SetBool("Settings_AlternativeControls", !m_accelerometerToggle.value);
		OrientationManager.Instance.EnableAlternativeControls(!m_accelerometerToggle.value);
	}

	public void ShowConfirmationPopup() {
		iTween.Stop(m_confirmationPopup);
		
		Hashtable args = new Hashtable();
		args.Add("time", 0.3f);
		args.Add("scale", Vector3.one);
		args.Add("easetype", iTween.EaseType.easeOutBack);
		args.Add("ignoretimescale", true);
		
		iTween.ScaleTo(m_confirmationPopup, args);
	}

	public void HideConfirmationPopup() {
		iTween.Stop(m_confirmationPopup);
		
		Hashtable args = new Hashtable();
		args.Add("time", 0.3f);
		args.Add("scale", Vector3.zero);
		args.Add("easetype", iTween.EaseType.easeInBack);
		args.Add("ignoretimescale", true);

		iTween.ScaleTo(m_confirmationPopup, args);
	}

	public void ResetGameProgresses() {
		DataLoader.Instance.ClearData();
		LoaderManager.Instance.LoadMainMenu();
		AudioManager.Instance.Mute(false);
		// These match the defaults Setup falls back to when a key is missing.
		DataLoader.Instance.SetBool("Settings_AudioEnabled", true);
		DataLoader.Instance.SetBool("Settings_AlternativeControls", false);
		DataLoader.Instance.SetFloat("Settings_AccelerometerSensitivity", 0.5f);
		IAPManager.Instance.ResetAllPurchases();
		if (SocialPlatform.Instance.IsAvailable) {
			SocialPlatform.Instance.ResetAllAchievements();
		}
	}
}
