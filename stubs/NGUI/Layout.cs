// Stands in for NGUI's UIGrid, UIScrollView and UICenterOnChild: a row of 960-unit pages moved along x.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).localPosition = new Vector3(i * 960, 0, 0);
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	private GameObject m_centered;

	public GameObject centeredObject
	{
		get
		{
			if (m_centered != null) return m_centered;
			Transform nearest = null;
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				if (nearest == null || Distance(child) < Distance(nearest)) nearest = child;
			}
			return nearest.gameObject;
		}
	}

	private float Distance(Transform child)
	{
		return System.Math.Abs(child.localPosition.x + transform.localPosition.x);
	}

	public void CenterOn(Transform child)
	{
		Vector3 position = transform.localPosition;
		// Moves at once; NGUI's UICenterOnChild springs the panel to the child over several
		// frames.
		position.x = -child.localPosition.x;
		transform.localPosition = position;
		m_centered = child.gameObject;
	}
}
