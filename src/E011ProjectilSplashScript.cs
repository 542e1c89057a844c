using UnityEngine;

public class E011ProjectilSplashScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // The splash removes itself after 0.5 seconds whether or not anything touched it.
        Destroy(gameObject, 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
