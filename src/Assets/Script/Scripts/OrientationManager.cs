/*
 * Works out from the accelerometer each frame which way the device is held, and raises the static
 * onOrientationChanged when that changes. The event is held back while a level is paused.
 * HasOrientationChanged lets a caller raise it afterwards by comparing against the orientation it
 * remembered. Sensitivity and alternative controls are read from DataLoader once, in Awake.
 */
using UnityEngine;

public class OrientationManager : MonoBehaviour 
{
	public delegate void OrientationChanged(DeviceOrientation newOrientation);
	public static event OrientationChanged onOrientationChanged;
	
	#region Singleton
	
	static OrientationManager _instance = null;
	public static OrientationManager Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject omGO = new GameObject("OrientationManager");
				_instance = omGO.AddComponent<OrientationManager>();
			}
			
			return _instance;
		}
	}
	
	void Awake()
	{
		if(_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(gameObject);
		
		// Defaults to a sensitivity of 0.5 with alternative controls off.
		m_sensitivity = DataLoader.Instance.GetFloat("Settings_AccelerometerSensitivity", 0.5f);
		m_useAlternativeControls = DataLoader.Instance.GetBool("Settings_AlternativeControls", false);
	}
	
	#endregion
	
	DeviceOrientation m_currentOrientation = DeviceOrientation.LandscapeLeft;
	float m_sensitivity;
	bool m_useAlternativeControls;
	
	public DeviceOrientation CurrentOrientation
	{
		get { return m_currentOrientation; }
	}
	
	public bool IsLandscape
	{
		get { return m_currentOrientation == DeviceOrientation.LandscapeLeft || m_currentOrientation == DeviceOrientation.LandscapeRight; }
	}
	
	public bool UseAlternativeControls
	{
		get { return m_useAlternativeControls; }
	}
	
	void Update()
	{
		// With alternative controls on, the orientation stays where it was.
		if(m_useAlternativeControls)
			return;
		
		Vector3 acceleration = Input.acceleration;
		DeviceOrientation orientation = m_currentOrientation;
		
		// The x axis is tested before the y axis. With a sensitivity of 0.5, an acceleration of
		// (-0.6, -0.7) gives LandscapeLeft, while (0.2, 0.3) is inside the band on both axes and
		// keeps the current orientation.
		if(acceleration.x <= -m_sensitivity)
			orientation = DeviceOrientation.LandscapeLeft;
		else if(acceleration.x >= m_sensitivity)
			orientation = DeviceOrientation.LandscapeRight;
		else if(acceleration.y <= -m_sensitivity)
			orientation = DeviceOrientation.Portrait;
		else if(acceleration.y >= m_sensitivity)
			orientation = DeviceOrientation.PortraitUpsideDown;
		
		if(orientation == m_currentOrientation)
			return;
		
		// The new orientation is stored even while paused, so a later HasOrientationChanged call
		// with the pre-pause value raises the event.
		m_currentOrientation = orientation;
		
		if(LevelManager.Instance != null && LevelManager.Instance.IsPaused)
			return;
		
		RaiseOrientationChanged();
	}
	
	void RaiseOrientationChanged()
	{
		if(onOrientationChanged != null)
			onOrientationChanged(m_currentOrientation);
	}
	
	public bool HasOrientationChanged(DeviceOrientation previousOrientation)
	{
		if(m_currentOrientation == previousOrientation)
			return false;
		
		RaiseOrientationChanged();
		return true;
	}
	
	public void ResetOrientationToDefault()
	{
		DeviceOrientation previousOrientation = m_currentOrientation;
		// The event is raised only if the orientation was not already LandscapeLeft.
		m_currentOrientation = DeviceOrientation.LandscapeLeft;
		HasOrientationChanged(previousOrientation);
	}
	
	public void SetSensitivity(float sensitivity)
	{
		// Changes only the value in memory; DataLoader is not written here.
		m_sensitivity = sensitivity;
	}
	
	public void EnableAlternativeControls(bool enable)
	{
		m_useAlternativeControls = enable;
	}
}
