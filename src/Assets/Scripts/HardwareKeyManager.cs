/*
 * Persistent singleton that raises the static onKeyPressed event once per frame for every listed
 * key pressed down that frame; a second instance destroys its own game object in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class HardwareKeyManager : MonoBehaviour {
	public delegate void OnKeyPress(KeyCode key);

	private static HardwareKeyManager _instance = null;
	public static HardwareKeyManager Instance { get { return _instance; } }

	public List<KeyCode> Keys = new List<KeyCode>();

	public static event OnKeyPress onKeyPressed;

	void Update(){
		foreach(KeyCode key in Keys){
			if(Input.GetKeyDown(key)){
				if(onKeyPressed != null)
					onKeyPressed(key);
			}
		}
	}

	void Awake() {
		if (_instance == null) {
			_instance = this;
		} else {
			GameObject.Destroy (gameObject);
		}

		GameObject.DontDestroyOnLoad (gameObject);
	}

}
