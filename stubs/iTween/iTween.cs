// Stands in for iTween (the tweening plug-in): MoveTo and ScaleTo over time (linear easing), oncomplete when done.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Easetype is declared but never read. Every tween here runs linearly, whereas iTween honours
	/// easetype and defaults to easeOutExpo.
	/// </summary>
	public enum EaseType { linear, easeOutSine, easeOutBounce, easeOutElastic, easeInBack, easeOutBack }

	private Hashtable m_args;
	private bool m_scale;
	private bool m_started;
	private float m_elapsed;
	private float m_lastRealTime;
	private Vector3 m_from;
	private Vector3 m_to;

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, false);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, true);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.enabled = false;
			Destroy(tween);
		}
	}

	public static void Stop(GameObject target, bool includechildren)
	{
		Stop(target);
		if (!includechildren) return;
		for (int i = 0; i < target.transform.childCount; i++) Stop(target.transform.GetChild(i).gameObject, true);
	}

	private static void Launch(GameObject target, Hashtable args, bool scale)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_args = (Hashtable)args.Clone();
		tween.m_scale = scale;
	}

	private float Number(string key, float otherwise)
	{
		return m_args.Contains(key) ? Convert.ToSingle(m_args[key]) : otherwise;
	}

	private bool IsLocal
	{
		get { return m_args.Contains("islocal") && (bool)m_args["islocal"]; }
	}

	private Vector3 Value
	{
		get { return m_scale ? transform.localScale : IsLocal ? transform.localPosition : transform.position; }
		set
		{
			if (m_scale) transform.localScale = value;
			else if (IsLocal) transform.localPosition = value;
			else transform.position = value;
		}
	}

	private void Awake()
	{
		m_lastRealTime = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		bool realTime = m_args.Contains("ignoretimescale") && (bool)m_args["ignoretimescale"];
		m_elapsed += realTime ? Time.realtimeSinceStartup - m_lastRealTime : Time.deltaTime;
		m_lastRealTime = Time.realtimeSinceStartup;
		float delay = Number("delay", 0);
		if (m_elapsed < delay) return;
		if (!m_started)
		{
			m_started = true;
			m_from = Value;
			// A move reads only "x" and "y", and z stays at its starting value. iTween's MoveTo
			// also accepts "z" and "position".
			m_to = m_scale ? (Vector3)m_args["scale"] : new Vector3(Number("x", m_from.x), Number("y", m_from.y), m_from.z);
		}
		float time = Number("time", 1);
		float t = time > 0 ? Math.Min(1, (m_elapsed - delay) / time) : 1;
		Value = m_from + (m_to - m_from) * t;
		if (t < 1) return;
		Destroy(this);
		if (!m_args.Contains("oncomplete")) return;
		GameObject receiver = m_args.Contains("oncompletetarget") ? (GameObject)m_args["oncompletetarget"] : gameObject;
		if (m_args.Contains("oncompleteparams")) receiver.SendMessage((string)m_args["oncomplete"], m_args["oncompleteparams"]);
		else receiver.SendMessage((string)m_args["oncomplete"]);
	}
}
