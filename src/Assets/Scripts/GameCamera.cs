using UnityEngine;

public class GameCamera : MonoBehaviour
{
    public GameCamera() {
    }

    public void Fade() {
    }
}
