/*
 * Component with a public Fade method whose body is empty, so calling it has no effect.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    public void Fade() {
    }
}
