using UnityEngine;

public class Fall : MonoBehaviour {

	public static Fall Instance {
		get { return _instance; }
	}

	public bool DidMoveInSession {
		get { return m_didMoveInSession; }
	}

	static Fall _instance = null;

	[SerializeField]
	private float m_speed = 2;
	private bool m_inputDisabled;
	private bool m_didMoveInSession;

	void Awake() {
		_instance = this;
	}

	void Update() {
		if(m_inputDisabled || LevelManager.Instance == null || LevelManager.Instance.IsPaused || Input.touchCount == 0)
			return;

		// walking right is the gravity vector turned 90 degrees counter-clockwise: (-g.y, g.x)
		Vector2 g = PhysicsManager.Instance.GravityDirectionVector;
		float side = Input.touches[0].position.x < Screen.width / 2f ? -1 : 1;
		transform.position += new Vector3(-g.y, g.x, 0) * (side * m_speed * Time.deltaTime);
		m_didMoveInSession = true;
	}

	public void DisableInput(bool disable) {
		m_inputDisabled = disable;
	}

	public void ShowBalloonCostume(bool show) {
		transform.FindChild("Balloon").gameObject.SetActive(show);
	}

	public void Kill() {
		gameObject.SetActive(false);
	}
}
