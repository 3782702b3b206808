// Stands in for EasyTouch (the touch plug-in): raises On_TouchStart when a touch begins.
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
	public delegate void TouchStartHandler(Gesture gesture);
	public static event TouchStartHandler On_TouchStart;

	private int m_lastTouchCount;

	private void Update()
	{
		if (m_lastTouchCount == 0 && Input.touchCount > 0 && On_TouchStart != null)
		{
			Gesture gesture = new Gesture();
			gesture.position = Input.touches[0].position;
			gesture.touchCount = Input.touchCount;
			On_TouchStart(gesture);
		}
		m_lastTouchCount = Input.touchCount;
	}
}

public class Gesture
{
	public Vector2 position;
	public int touchCount;
}
