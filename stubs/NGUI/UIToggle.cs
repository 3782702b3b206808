// Stands in for NGUI's UIToggle: starts as startsActive, one on per group, tells its receiver of each change.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	private static List<UIToggle> s_list = new List<UIToggle>();

	public int group;
	public bool startsActive;
	public MonoBehaviour eventReceiver;
	public string functionName;

	private bool m_value;

	public bool value
	{
		get { return m_value; }
		set
		{
			if (m_value == value) return;
			m_value = value;
			if (value && group != 0)
			{
				foreach (UIToggle toggle in s_list)
				{
					if (toggle != this && toggle.group == group) toggle.value = false;
				}
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName);
		}
	}

	private void Awake()
	{
		s_list.Add(this);
	}

	private void Start()
	{
		value = startsActive;
	}

	private void OnDestroy()
	{
		s_list.Remove(this);
	}
}
