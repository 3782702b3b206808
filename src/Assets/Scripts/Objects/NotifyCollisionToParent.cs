/*
 * An empty component that adds no behaviour when attached.
 */
using UnityEngine;

public class NotifyCollisionToParent : MonoBehaviour {
}
