using UnityEngine;

/// <summary>
/// Sets StageCWallB to 1 on player entry; it is never reset here.
/// </summary>
public class ZoneBStageCScript : MonoBehaviour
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
            GameStatusScript.StageCWallB = 1f;
        }
    }
}
