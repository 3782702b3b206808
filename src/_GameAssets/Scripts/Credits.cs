/*
 * An AnimatedMenu that adds no members of its own.
 */
using UnityEngine;

public class Credits : AnimatedMenu {
}
