using UnityEngine;

public class Cartdridge3Script : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player") == true)
        {
            // The 0.1 second delay lets the pickup stay visible briefly; a second trigger in that
            // window calls Destroy again on the same object.
            Destroy(gameObject, 0.1f);
        }
        
    }
}
