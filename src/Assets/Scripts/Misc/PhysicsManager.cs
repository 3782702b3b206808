/*
 * Owns global gravity: it keeps one persistent instance, turns each OrientationManager orientation
 * change into a new gravity direction for 2D and 3D physics, then raises onGravityChanged.
 * Listeners such as ColliderToGravityAdapter react only after gravity is already applied.
 */
using UnityEngine;
using System.Collections;

public class PhysicsManager : MonoBehaviour 
{
	[SerializeField] float m_gravityForce = 9.81f;
	
	[SerializeField] Vector2 m_gravityDirectionVector;
	
	bool m_isChangingGravity = false;
	
	#region Singleton
	
	static PhysicsManager _instance = null;
	public static PhysicsManager Instance
	{
		get { return _instance; }
	}
	
	
	void Awake()
	{
		// A later copy, for example from reloading a scene, destroys itself so the first instance
		// stays the only one.
		if (_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(gameObject);
		
		m_gravityDirectionVector = new Vector2(0.0F, -1.0F);
	}
	
	#endregion
	
	public bool IsChangingGravity
	{
		get { return m_isChangingGravity; }
	}
	
	public Vector2 GravityDirectionVector
	{
		get { return m_gravityDirectionVector; }
	}
	
	public delegate void GravityChanged(DeviceOrientation deviceOrientation);
	public static event GravityChanged onGravityChanged;
	
	void OnEnable()
	{
		OrientationManager.onOrientationChanged += OrientationChanged;
	}
	
	void OnDisable()
	{
		OrientationManager.onOrientationChanged -= OrientationChanged;
	}
	
	void OrientationChanged(DeviceOrientation newOrientation)
	{
		// Stopping by name first means a rapid second rotation replaces a pending one instead of
		// both applying.
		StopCoroutine("ChangeGravity");
		StartCoroutine("ChangeGravity", newOrientation);
	}
	
	IEnumerator ChangeGravity(DeviceOrientation newOrientation)
	{
		m_isChangingGravity = true;
		
		if (LevelManager.Instance != null)
		{
			// Gravity holds off while the world is moving or paused; without a LevelManager it
			// applies at once.
			while (!LevelManager.Instance.IsWorldIdle || LevelManager.Instance.IsPaused)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		// Other orientations, such as face-up, keep the previous direction but still re-apply it
		// and raise the event.
		switch (newOrientation)
		{
		case DeviceOrientation.Portrait:
			{
				m_gravityDirectionVector = new Vector2(0.0F, -1.0F);
			}
			break;
		case DeviceOrientation.PortraitUpsideDown:
			{
				m_gravityDirectionVector = new Vector2(0.0F, 1.0F);
			}
			break;
		case DeviceOrientation.LandscapeLeft:
			{
				m_gravityDirectionVector = new Vector2(1.0F, 0.0F);
			}
			break;
		case DeviceOrientation.LandscapeRight:
			{
				m_gravityDirectionVector = new Vector2(-1.0F, 0.0F);
			}
			break;
		}

		// LandscapeLeft gives (1, 0) times 9.81, which is (9.81, 0).
		Physics2D.gravity = m_gravityDirectionVector * m_gravityForce;
		Physics.gravity = m_gravityDirectionVector * m_gravityForce;

		if (onGravityChanged != null)
			onGravityChanged(newOrientation);

		m_isChangingGravity = false;
	}
	
}
