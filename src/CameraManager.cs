/*
 * Pans the camera each frame from the horizontal and vertical axes, and raises or lowers it with
 * the scroll wheel.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public float moveSpeed = 60f;
    public float scale = 90f;

    void Start()
    {
        
    }

    void Update()
    {
        float h = Input.GetAxis("Horizontal");
        float v = Input.GetAxis("Vertical");
        float s = Input.GetAxis("Mouse ScrollWheel");
        // Multiplying by deltaTime makes both speeds per second rather than per frame.
        transform.position += new Vector3(h * moveSpeed, s * scale, v * moveSpeed)*Time.deltaTime;
    }
}
