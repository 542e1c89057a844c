using UnityEngine;

/// <summary>
/// Marks minimap zone A as discovered the first time the player enters; the flag is only ever set
/// to 1 here.
/// </summary>
public class ZoneAMiniMapStageBonusScript : MonoBehaviour
{
    public BoxCollider2D Colaider;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            GameStatusScript.MiniMapZoneA = 1f;
        }
    }
}
