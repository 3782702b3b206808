/*
 * Screen transition that grows or shrinks a set of circle objects with iTween, activating itself
 * before growing and deactivating itself after shrinking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Transitioner : MonoBehaviour {

	[SerializeField] protected GameObject m_decoration;
	
	protected bool m_transitionComplete;
	[SerializeField] protected List<GameObject> m_circles = new List<GameObject>();
	protected float m_transitionSpeed = 1;

	public void TransitionIn() {
		this.gameObject.SetActive(true);

		m_transitionComplete = false;

		Hashtable args = new Hashtable();
		args.Add("name", "Transition");
		// Random.Range with ints excludes the upper bound, so every circle grows to the same
		// integer scale from 15 to 19.
		args.Add("scale", Vector3.one * Random.Range(15, 20));
		// m_transitionSpeed is used as the tween duration in seconds, so a larger value is slower.
		args.Add("time", m_transitionSpeed);
		args.Add("ignoretimescale", true);
		args.Add("oncomplete", "TransitionInComplete");
		args.Add("oncompletetarget", gameObject);
		
		foreach (GameObject go in m_circles) {
			iTween.Stop(go);
			iTween.ScaleTo(go, args);
		}
		
		if (m_decoration != null) m_decoration.SetActive(true);
		
		Debug.Log("Transitioning in");
	}
	
	public void TransitionOut() {
		m_transitionComplete = false;
		
		Hashtable args = new Hashtable();
		args.Add("name", "Transition");
		args.Add("scale", Vector3.one);
		args.Add("time", m_transitionSpeed);
		args.Add("ignoretimescale", true);
		args.Add("oncomplete", "TransitionOutComplete");
		args.Add("oncompletetarget", gameObject);

		foreach (GameObject go in m_circles) {
			iTween.Stop(go);
			iTween.ScaleTo(go, args);
		}
		
		if (m_decoration != null) m_decoration.SetActive(false);
		
		Debug.Log("Transitioning out");
	}

	protected virtual void TransitionInComplete() {
		// Each circle's tween calls back, so the flag lets only the first completion count.
		// TransitionOutComplete therefore deactivates the object once.
		if (m_transitionComplete) return;
		
		m_transitionComplete = true;
	}

	protected virtual void TransitionOutComplete() {
		if (m_transitionComplete) return;
		
		m_transitionComplete = true;
		this.gameObject.SetActive(false);
	}
}
