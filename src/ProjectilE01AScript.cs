using UnityEngine;

/// <summary>
/// Effect that copies the shooter's facing when spawned and disappears after half a second.
/// </summary>
public class ProjectilE01AScript : MonoBehaviour
{
    static bool faceLeft;
    // Start is called before the first frame update
    void Start()
    {
        // The flip happens only once, so later turns of the shooter do not affect the shot.
        LockSide();
        Destroy(gameObject, 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
     void LockSide() 
     {
        if (Enemy01AScript.faceLeft == true)
        {
            // A positive x scale means left; a negative x scale mirrors the sprite to face right.
            gameObject.transform.localScale = new Vector3(1,1,1);
        }
        if (Enemy01AScript.faceLeft == false)
        {
            gameObject.transform.localScale = new Vector3(-1,1,1);
        }
    }
}
