using UnityEngine;

/// <summary>
/// Unity template with no behaviour.
/// </summary>
public class celuemoshi : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
