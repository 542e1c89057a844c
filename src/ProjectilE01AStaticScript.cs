/*
 * Turns this object left or right once at spawn to match Enemy01AStaticScript's facing, then
 * destroys it after half a second.
 */
using UnityEngine;

public class ProjectilE01AStaticScript : MonoBehaviour
{
    static bool faceLeft;

    void Start()
    {
        LockSide();
        Destroy(gameObject, 0.5f);
    }

    void Update()
    {
        
    }

     /// <summary>
     /// The scale stays unflipped when the enemy faces left and is mirrored on x otherwise. The two
     /// checks cover both bool values.
     /// </summary>
     void LockSide() 
     {
        if (Enemy01AStaticScript.faceLeft == true)
        {
            gameObject.transform.localScale = new Vector3(1,1,1);
        }
        if (Enemy01AStaticScript.faceLeft == false)
        {
            gameObject.transform.localScale = new Vector3(-1,1,1);
        }
    }
}
