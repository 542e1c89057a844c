/*
 * Sets StageBonusScript.CanSpawnE016 to 1 whenever a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class ColliderBSpawnE016Script : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.CompareTag("Player"))
        {
            StageBonusScript.CanSpawnE016=1;
        }
    }
}
