using UnityEngine;

public class Enemy : MonoBehaviour {

	public float m_speed;
	private float m_direction = 1;

	void Update() {
		Vector3 pos = transform.localPosition;
		pos.x += m_direction * m_speed * Time.deltaTime;
		if(pos.x > 3)
			m_direction = -1;
		else if(pos.x < -3)
			m_direction = 1;
		transform.localPosition = pos;
	}

	// a dynamic block landing on the enemy: its collider belongs to a tagged block group
	void OnTriggerEnter2D(Collider2D other) {
		if(other.transform.parent != null && other.transform.parent.tag.Equals("DynamicBlock"))
			LevelManager.Instance.Kill(gameObject);
	}

	public void Kill() {
		gameObject.SetActive(false);
		transform.parent.GetComponent<EnemySpawner>().Respawn();
	}
}
