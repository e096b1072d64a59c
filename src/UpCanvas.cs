/*
 * Deactivates the upgrade panel's object when ClosUpCanvas is called.
 */
using UnityEngine;

public class UpCanvas : MonoBehaviour
{
    public void ClosUpCanvas()
    {
        gameObject.SetActive(false);
    }
}
