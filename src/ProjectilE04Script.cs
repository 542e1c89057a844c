using UnityEngine;

/// <summary>
/// Effect with no motion, removed half a second after it spawns.
/// </summary>
public class ProjectilE04Script : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

}
