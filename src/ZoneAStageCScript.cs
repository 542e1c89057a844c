using UnityEngine;

/// <summary>
/// Sets StageCWallA to 1 on player entry; the flag is never reset here.
/// </summary>
public class ZoneAStageCScript : MonoBehaviour
{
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
            GameStatusScript.StageCWallA = 1f;
        }
    }
}
