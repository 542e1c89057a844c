/*
 * Sets GameStatusScript.MiniMapZoneC to 1 whenever a Player-tagged collider enters this trigger;
 * nothing here sets it back.
 */
using UnityEngine;

public class ZoneCMiniMapStageBonusScript : MonoBehaviour
{
    public BoxCollider2D Colaider;

    void Start()
    {

    }

    void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            GameStatusScript.MiniMapZoneC = 1f;
        }
    }
}
