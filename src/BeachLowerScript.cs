using UnityEngine;

public class BeachLowerScript : MonoBehaviour
{
    public BoxCollider2D Colaider;
    public static float Lower;
    public float Lowerfloat;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Lowerfloat = Lower;
        
    }

    void OnTriggerEnter2D(Collider2D col)
    {
  
        if (col.CompareTag("Player") == true)
        {
            // Lower and Upper are static, so every lower zone and every upper zone share one flag
            // each; entering one zone sets its own flag to 1 and clears the other.
            Lower = 1;
            BeachUpperScript.Upper = 0;
        }
        
    }
}
