using UnityEngine;

/// <summary>
/// Marks minimap zone B as discovered on player entry; it only ever sets the flag to 1.
/// </summary>
public class ZoneBMiniMapStageBonusScript : MonoBehaviour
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
            GameStatusScript.MiniMapZoneB = 1f;
        }
    }
}
