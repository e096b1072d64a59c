/*
 * Publishes this object's children, in hierarchy order, as the static waypoint array that enemies
 * follow.
 */
using UnityEngine;

public class PathPos : MonoBehaviour
{
    static public Transform[] pathPos;
    private void Awake()
    {
        pathPos = new Transform[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            pathPos[i] = transform.GetChild(i);
        }
    }
}
