using UnityEngine;

public class E06SplashProjectilScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Removed after 0.5 s whatever it hits.
        Destroy(gameObject, 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
