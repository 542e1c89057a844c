using UnityEngine;

public class MunitionType3Script : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter2D(Collider2D col)//trigger funzione
    {
        if (col.CompareTag("Player"))
        {
            // Removed 0.1 s after contact, not at once; only colliders tagged Player trigger it.
            Destroy(gameObject, 0.1f);
        }
    }
}
