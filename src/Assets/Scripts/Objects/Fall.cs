/*
 * The player: while a touch is held it walks across the gravity direction, and its triggers report
 * pickups, the exit and deadly contact to LevelManager. DidMoveInSession turns true on the first
 * step, and nothing here resets it.
 */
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
		// Touches left of the middle walk left; on a 960-wide screen, a touch at x 480 counts as
		// right.
		float side = Input.touches[0].position.x < Screen.width / 2f ? -1 : 1;
		// E.g. gravity (0,-1) gives (1,0), so a right-side touch moves +x by m_speed times
		// deltaTime.
		transform.position += new Vector3(-g.y, g.x, 0) * (side * m_speed * Time.deltaTime);
		m_didMoveInSession = true;
	}

	void OnTriggerEnter2D(Collider2D other) {
		DecorativeObject costume = other.GetComponent<DecorativeObject>();
		SpecialHeartObject specialHeart = other.GetComponent<SpecialHeartObject>();
		// Tag and component checks run in this order and only the first match acts, e.g. a
		// Heart-tagged costume counts as a heart.
		if(other.tag.Equals("Heart")) {
			LevelManager.Instance.HeartCollected();
			Destroy(other.gameObject);
		} else if(costume != null) {
			// Fall wears the costume: it stays, as FallLevelComplete reads it later
			LevelManager.Instance.CostumeCollected(costume);
			costume.transform.parent = transform;
			costume.transform.localPosition = costume.m_localPosition;
		} else if(specialHeart != null) {
			LevelManager.Instance.SpecialHeartCollected(specialHeart.m_type.ToString());
			Destroy(other.gameObject);
		} else if(other.tag.Equals("Exit")) {
			LevelManager.Instance.ExitReached();
		} else if(other.tag.Equals("Spikes") || other.tag.Equals("Enemy")) {
			LevelManager.Instance.Kill(gameObject);
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if(other.tag.Equals("Exit"))
			LevelManager.Instance.ExitLeft();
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
