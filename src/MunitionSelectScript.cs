/*
 * Each physics step, this object is placed on one of five box transforms, chosen by the static
 * PlayerAScript.SetMunition (0 to 4). That value is also copied into the local SetMunition field.
 */
using UnityEngine;
public class MunitionSelectScript : MonoBehaviour
{
        public Rigidbody2D rb2D; 
    public float speed = 2f;
    public Transform boxA;
    public Transform boxB;
    public Transform boxC;
    public Transform boxD;
    public Transform boxE;
    public GameObject boxSelect;
    public int SetMunition;
    void Start()
    {
    }
        
    void FixedUpdate()
    {
        // Wraps values above 4 to 0; SelectWayPoints then overwrites the field whenever the shared
        // value is in range.
        if( SetMunition > 4)
        {
            SetMunition = 0;
        }
        SelectWayPoints();
    }
    void SelectWayPoints()
    {
        // A shared value outside 0..4 matches no branch, so the object keeps its last box; for
        // example, 5 leaves it where it was.
        if(PlayerAScript.SetMunition == 0)
        {
            SetMunition = 0;
            transform.position = boxA.transform.position;
        }
        if(PlayerAScript.SetMunition == 1)
        {
            SetMunition = 1;
            transform.position = boxB.transform.position;
        }
        if(PlayerAScript.SetMunition == 2)
        {
            SetMunition = 2;
            transform.position = boxC.transform.position;
        }
        if(PlayerAScript.SetMunition == 3)
        {
            SetMunition = 3;
            transform.position = boxD.transform.position;
        }
        if(PlayerAScript.SetMunition == 4)
        {
            SetMunition = 4;
            transform.position = boxE.transform.position;
        }
    }
}
