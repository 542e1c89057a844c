using UnityEngine;

/// <summary>
/// Melee-style effect that flips to the shooter's facing at spawn and lasts half a second.
/// </summary>
public class ProjectilE01AAScript : MonoBehaviour
{
    static bool faceLeft;
    // Start is called before the first frame update
    void Start()
    {
        // Reads the shooter's static facing flag, so with several shooters it reflects whichever
        // one set the flag last.
        LockSide();
        Destroy(gameObject, 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
     void LockSide() 
     {
        if (Enemy01ABAScript.faceLeft == true)
        {
            // Facing left keeps the normal scale; otherwise x is mirrored.
            gameObject.transform.localScale = new Vector3(1,1,1);
        }
        if (Enemy01ABAScript.faceLeft == false)
        {
            gameObject.transform.localScale = new Vector3(-1,1,1);
        }
    }
}
