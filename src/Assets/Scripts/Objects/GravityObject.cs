/*
 * Three bool settings per object, with no behaviour of its own.
 */
using UnityEngine;

public class GravityObject : MonoBehaviour {

	public bool m_freezeToGravityDirection;
	public bool m_useSnapping;
	public bool m_killIfOutOfBounds;
}
