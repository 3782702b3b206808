/*
 * Marks a pickup with one of three kinds; Fall passes the kind's name to LevelManager.
 */
using UnityEngine;

public class SpecialHeartObject : MonoBehaviour {

	public enum Type {
		Ruby,
		Emerald,
		Sapphire
	}

	public Type m_type;
}
