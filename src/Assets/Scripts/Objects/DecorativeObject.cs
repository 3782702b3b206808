/*
 * A costume piece carrying its sprite variants and its worn and UI offsets; Awake makes it the
 * static Instance, so the last one woken wins.
 */
using UnityEngine;
using System.Collections.Generic;

public class DecorativeObject : MonoBehaviour {

	[System.Serializable]
	public class SpriteObject {
		public string name;
		public Sprite sprite;
		public Vector2 positionUI;
	}

	public static DecorativeObject Instance {
		get { return _instance; }
	}

	public Sprite Sprite {
		get { return GetComponent<SpriteRenderer>().sprite; }
	}

	static DecorativeObject _instance = null;

	public string m_name;
	public List<SpriteObject> m_sprites;
	public Vector3 m_localPosition;
	public Vector3 m_localPositionUI;

	void Awake() {
		_instance = this;
	}
}
