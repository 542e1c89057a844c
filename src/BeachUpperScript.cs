using UnityEngine;

public class BeachUpperScript : MonoBehaviour
{
    public BoxCollider2D Colaider;
    public static float Upper;
    public float Upperfloat;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Upperfloat = Upper;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        

        if (col.CompareTag("Player") == true)
        {
            // Mirrors the lower zone: exactly one of Upper and Lower is 1 once the player has
            // entered either zone; both stay 0 until then.
            Upper = 1;
            BeachLowerScript.Lower = 0;
            

        }
        
    }
}
