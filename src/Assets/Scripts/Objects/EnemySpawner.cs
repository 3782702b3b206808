/*
 * After Respawn, waits m_respawnTime seconds, then moves its first child to m_spawnPosition and
 * turns it back on.
 */
using UnityEngine;
using System.Collections;

public class EnemySpawner : MonoBehaviour {

	public float m_respawnTime;
	public Vector3 m_spawnPosition;

	public void Respawn() {
		StartCoroutine(RespawnRoutine());
	}

	private IEnumerator RespawnRoutine() {
		yield return new WaitForSeconds(m_respawnTime);
		Transform enemy = transform.GetChild(0);
		enemy.position = m_spawnPosition;
		enemy.gameObject.SetActive(true);
	}
}
