/*
 * Narrows this object's BoxCollider2D by ten percent along the axis across gravity. It starts
 * narrowed in width, then re-sizes whenever PhysicsManager raises onGravityChanged.
 */
using UnityEngine;

public class ColliderToGravityAdapter : MonoBehaviour 
{
	Vector2 m_originalColliderSize;
	
	BoxCollider2D m_boxCollider;


	void Awake()
	{
		m_boxCollider = GetComponent<BoxCollider2D>();
		
		m_originalColliderSize = m_boxCollider.size;
		
		// A width of 2.0 becomes 1.8; the height stays as authored.
		Vector2 reducedSize = Vector2.zero;
		reducedSize.x = m_originalColliderSize.x * 0.9f;
		reducedSize.y = m_originalColliderSize.y;
		m_boxCollider.size = reducedSize;
	}

	void OnEnable()
	{
		PhysicsManager.onGravityChanged += OrientationChanged;
	}
	
	void OnDisable()
	{
		PhysicsManager.onGravityChanged -= OrientationChanged;
	}

	/// <summary>
	/// Reads the landscape flag rather than the passed orientation. Landscape trims width and
	/// portrait trims height, always from the original size, so repeated calls never compound.
	/// </summary>
	void OrientationChanged(DeviceOrientation newOrientation)
	{
		if (LevelManager.Instance == null)
			return;
		
		Vector2 size = Vector2.zero;
		size.x = OrientationManager.Instance.IsLandscape ? m_originalColliderSize.x * 0.9f : m_originalColliderSize.x;
		size.y = OrientationManager.Instance.IsLandscape ? m_originalColliderSize.y : m_originalColliderSize.y * 0.9f;
		
		m_boxCollider.size = size;
	}
}
